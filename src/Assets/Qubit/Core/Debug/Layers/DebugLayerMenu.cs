/*
 * Debug layer that spawns test objects and lets the user place them by touch. A button press
 * instantiates the prefab at Resources path "Debug/<button>-object", parks it high above the scene
 * and sets selectPosition to 1. The next release only uses up that counter, and the release after
 * it moves the object to the finger's world position and clears it. While an object waits for
 * placement, the GUI shows a prompt instead of the three spawn buttons.
 */
using UnityEngine;

///////////////////////////////////////////////// class
public class DebugLayerMenu : DebugLayer
{
    ///////////////////////////////////////////////// vars
    int selectPosition = 0;
    /// <summary>
    /// Object waiting to be placed; while it is non-null, drawGui shows the prompt instead of the
    /// buttons.
    /// </summary>
    GameObject createdObject;

    ///////////////////////////////////////////////// properties
    ///////////////////////////////////////////////// cycle
    protected override void build()
    {
        base.build();

        layerName = "dLayer-menu";

        Canvas[] _canvases = transform.GetComponentsInChildren<Canvas>();
        // Any child canvas without a camera is given Camera.main.
        for (int i = 0; i < _canvases.Length; i++) if (_canvases[i].worldCamera == null) _canvases[i].worldCamera = Camera.main;
    }

    public override void engineSetupComplete()
    {
        base.engineSetupComplete();

        Vector2[] _positions = new Vector2[2] { Vector2.one, Vector2.one };
        setupTouchPositions(_positions);
    }

    ///////////////////////////////////////////////// input
    protected override void onRelease(InputTouchFinger finger)
    {
        base.onRelease(finger);

        // The first release after a spawn only decrements this counter, so it never places the
        // object.
        if (selectPosition > 0)
        {
            selectPosition--;
        }
        else if (createdObject != null)
        {
            Vector3 _targetPos = finger.worldPosition;
            // Flattened to z = 0 so the object sits on the 2D plane whatever depth the finger
            // position had.
            _targetPos.z = 0;

            createdObject.transform.position = _targetPos;
            createdObject = null;
        }
    }

    ///////////////////////////////////////////////// behaviour
    ///////////////////////////////////////////////// actions
    protected override void drawGui()
    {
        base.drawGui();

        if (!_visible) return;

        if (createdObject != null)
        {
            GUI.Label(new Rect(buttonPosX, buttonPosY, buttonWidth, buttonHeight), "select position for new object");
        }
        else
        {
            drawButton("touch");
            drawButton("flick");
            drawButton("drag");
        }
    }

    protected override void solveButton(string buttonName)
    {
        base.solveButton(buttonName);

        createdObject = (GameObject)Object.Instantiate(Resources.Load("Debug/" + buttonName + "-object"));
        // Parked 1000 units up until a later release places it.
        createdObject.transform.position = Vector3.up * 1000f;
        selectPosition = 1;
    }
    ///////////////////////////////////////////////// event handlers
    ///////////////////////////////////////////////// utils
    ///////////////////////////////////////////////// commands
}
