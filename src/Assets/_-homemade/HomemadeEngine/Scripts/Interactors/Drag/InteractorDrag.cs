using UnityEngine;

public class InteractorDrag : InteractorBase {

	private Vector2 touchOffset = Vector2.zero;
		// relative position from my finger to its target
		// it's a ui target on hold, so i need the mouse offset, because it's centered


	/** Setups
	  * */
    protected override void engineSetupOnce(){
        base.engineSetupOnce();
        if (target == null) {
            PropBase prop = this.GetComponentInParent<PropBase>();
            if (prop != null) {
                target = prop.transform;
            }
        }
        if (target == null) {
            Debug.LogError("need target");
        }
    }

	protected override void onNewTouchOver(){
		base.onNewTouchOver();
		// The grab offset keeps the target where it was relative to the finger, so it does not
		// snap its centre under the finger.
		touchOffset = _finger.worldPosition2 - (Vector2)target.position;
	}

	protected override void update_finger(){
		base.update_finger();
		target.position = _finger.worldPosition2 - touchOffset;
	}

}
