/*
 * Debug layer for picking an interactor by touch and attaching a matching settings window to it.
 * On release it first forwards the finger to the current settings window, then looks at the first
 * object hit. If that object carries an InteractorBase other than the current selection, it drops
 * the old selection and destroys its window, selects the new one, and adds the DebugSettings
 * component that matches its interactor kind. Deactivating the layer clears the selection.
 */
using UnityEngine;

///////////////////////////////////////////////// class
public class DebugLayerTweak : DebugLayer
{
    ///////////////////////////////////////////////// vars
    public InteractorBase selection;
    /// <summary>
    /// Only a window added by this layer is stored here, and unselect destroys it.
    /// </summary>
    public DebugWindowSettings debugSettings;

    ///////////////////////////////////////////////// properties
    ///////////////////////////////////////////////// cycle
    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        layerName = "dLayer-Tweak";

        Vector2[] _positions = new Vector2[2] { Vector2.zero, Vector2.one };
        setupTouchPositions(_positions);
    }

    ///////////////////////////////////////////////// input
    protected override void release(InputTouchFinger finger)
    {
        base.release(finger);

        // The window gets every release, including ones that hit nothing or that change the
        // selection.
        if (debugSettings != null) debugSettings.click(finger);

        if (finger.touchedObjects.Count <= 0) return;

        // Only the first hit counts when several colliders lie under the finger.
        RaycastHit2D _singleHit = finger.touchedObjects[0];
        InteractorBase _inpt = _singleHit.collider.gameObject.GetComponent<InteractorBase>();

        if (_inpt == null) return;
        // Tapping the selected interactor again keeps its window open.
        if (_inpt == selection) return;

        // Must run before the new assignment so the previous window is destroyed first.
        unselect();

        selection = _inpt;

        if (selection != null)
        {
            // The casts are tested in this order and the first match wins; the as-cast is used
            // through Unity's object-to-bool conversion.
            if (selection as InteractorButton)
            {
                DebugSettingsTouch _s = selection.gameObject.GetComponent<DebugSettingsTouch>();
                // If the object already has this component, none is added and debugSettings stays
                // null, so that window is neither tracked nor destroyed by unselect.
                if (_s == null)
                {
                    debugSettings = selection.gameObject.AddComponent<DebugSettingsTouch>();
                }
            }
            else if (selection as InteractorFlick)
            {
                DebugSettingsFlick _s = selection.gameObject.GetComponent<DebugSettingsFlick>();
                if (_s == null)
                {
                    debugSettings = selection.gameObject.AddComponent<DebugSettingsFlick>();
                }
            }
            else if (selection as InteractorDrag)
            {
                DebugSettingsDrag _s = selection.gameObject.GetComponent<DebugSettingsDrag>();
                if (_s == null)
                {
                    debugSettings = selection.gameObject.AddComponent<DebugSettingsDrag>();
                }
            }
            else if (selection as InteractorTap)
            {
                DebugSettingsTap _s = selection.gameObject.GetComponent<DebugSettingsTap>();
                if (_s == null)
                {
                    debugSettings = selection.gameObject.AddComponent<DebugSettingsTap>();
                }
            }
            
            Debug.Log("<color=gray>dSelection | selected GO name : " + selection.name + " (" + selection.GetType() + ")</color>");
        }
    }

    protected void unselect()
    {
        selection = null;

        if (debugSettings != null)
        {
            // DestroyImmediate removes the component at once rather than at the end of the frame.
            DestroyImmediate(debugSettings);
            debugSettings = null;
        }
    }

    protected override void setupActivity(bool flag)
    {
        base.setupActivity(flag);
        if(!flag) unselect();
    }

    ///////////////////////////////////////////////// behaviour
    ///////////////////////////////////////////////// event handlers
    ///////////////////////////////////////////////// actions
    ///////////////////////////////////////////////// utils
    ///////////////////////////////////////////////// commands
}
