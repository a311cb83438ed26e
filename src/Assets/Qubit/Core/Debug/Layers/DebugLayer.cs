using UnityEngine;

///////////////////////////////////////////////// class
/// <summary>
/// A debug layer over the game : tapping its sequence of screen points (normalised, 0..1, from the bottom left corner)
/// shows or hides it; while visible it draws its name and its buttons and gets the releases of the fingers
/// </summary>
public class DebugLayer : InputObject
{
    ///////////////////////////////////////////////// vars
    protected const float touchZone = .15f;    // how near (normalised) a tap must be to the point of the sequence
    protected const float buttonWidth = 300f;
    protected const float buttonHeight = 100f;
    protected const float buttonMargin = 10f;

    protected string layerName;
    protected bool _visible = false;
    protected float buttonPosX;
    protected float buttonPosY;

    Vector2[] touchPositions = new Vector2[0];
    int touchIndex = 0;

    ///////////////////////////////////////////////// cycle
    protected override void build()
    {
        base.build();

        layerName = GetType().Name;
    }

    protected void setupTouchPositions(Vector2[] positions)
    {
        touchPositions = positions;
        touchIndex = 0;
    }

    ///////////////////////////////////////////////// input
    protected override void onRelease(InputTouchFinger finger)
    {
        base.onRelease(finger);

        if (finger == null) return;

        if (_visible) release(finger);

        solveSequence(new Vector2(finger.position.x / Screen.width, finger.position.y / Screen.height));
    }

    // a finger released while the layer is visible
    protected virtual void release(InputTouchFinger finger)
    {
    }

    void solveSequence(Vector2 point)
    {
        if (touchPositions.Length <= 0) return;

        // a tap away from the expected point starts the sequence over
        if (!isNear(point, touchPositions[touchIndex])) touchIndex = 0;
        if (!isNear(point, touchPositions[touchIndex])) return;

        touchIndex++;
        if (touchIndex < touchPositions.Length) return;

        touchIndex = 0;
        _visible = !_visible;
        setupActivity(_visible);
    }

    ///////////////////////////////////////////////// actions
    protected virtual void setupActivity(bool flag)
    {
        Log.debug("~DebugLayer~ " + layerName + " visible : " + flag, this);
    }

    public void close()
    {
        if (!_visible) return;

        _visible = false;
        setupActivity(false);
    }

    void OnGUI()
    {
        if (!isLive()) return;

        drawGui();
    }

    protected virtual void drawGui()
    {
        buttonPosX = 20f;
        buttonPosY = 20f;

        if (!_visible) return;

        GUI.Label(new Rect(buttonPosX, buttonPosY, Screen.width, buttonHeight * .5f), layerName);
        buttonPosY += buttonHeight * .5f + buttonMargin;
    }

    protected void drawButton(string buttonName)
    {
        if (GUI.Button(new Rect(buttonPosX, buttonPosY, buttonWidth, buttonHeight), buttonName)) solveButton(buttonName);

        buttonPosY += buttonHeight + buttonMargin;
    }

    protected virtual void solveButton(string buttonName)
    {
        Log.debug("~DebugLayer~ " + layerName + " button : " + buttonName, this);
    }

    ///////////////////////////////////////////////// utils
    bool isNear(Vector2 point, Vector2 target)
    {
        return Mathf.Abs(point.x - target.x) <= touchZone && Mathf.Abs(point.y - target.y) <= touchZone;
    }
}
