/*
 * A debug layer that shows or hides a target GameObject each time it is activated, and names the
 * layer after the target's resulting state.
 */
using UnityEngine;

// to activate / inactivate a target gameobject from the debug layer

public class DebugActivateGameobject : DebugLayer
{
    public GameObject target;
    
    protected override void engineSetupOnce(){
        base.engineSetupOnce();
        // The four points are passed to DebugLayer's touch setup as they stand.
        Vector2[] dataMask = new Vector2[]{
            new Vector2 (1, 0),
            new Vector2 (1, 0),
            new Vector2 (1, 1),
            new Vector2 (1, 1),
        };
        setupTouchPositions(dataMask);
    }

    protected override void setupActivity(bool flag){
        base.setupActivity(flag);
		if (flag) {
            target.SetActive(!target.activeSelf);
        }
        // The name is set after any flip, so it shows the target's current state.
        layerName = "debug-" + (target.activeSelf ? "on" : "off");
    }
}
