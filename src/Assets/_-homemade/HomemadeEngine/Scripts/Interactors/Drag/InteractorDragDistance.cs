/*
 * Turns how far the finger has moved since the touch began into range progress, which is full at
 * targetDistance. The target moves by the same offset from where it was when the touch started.
 */
using UnityEngine;

public class InteractorDragDistance : InteractorBase {

	protected Vector3 _startPosition;
	public float targetDistance = 1;
	public Vector2 constraintAxis;

	private Vector2 dragDiff;
	private Vector2 touchOffset = Vector2.zero;

/** Setups
  * */

	protected override void onNewTouchOver(){
		base.onNewTouchOver();
		_startPosition = _finger.worldPosition;
		// This keeps the target's x and y at touch time, which is the base that update_finger adds
		// dragDiff to.
		touchOffset = target.position;
	}

	protected override void onReleaseMyFinger(){
		base.onReleaseMyFinger();
		_startPosition = Vector3.zero;
		range.reset();
	}

/** Updating
  * */

	protected override void update_finger(){
		base.update_finger();
		float d = getSolvedDistance();
		// InverseLerp clamps to 0–1: with targetDistance 2, a drag of 1 gives 0.5 and any drag
		// beyond 2 stays at 1.
		range.setProgress(Mathf.InverseLerp(0,targetDistance,d));
		target.position = new Vector3(dragDiff.x+touchOffset.x,dragDiff.y+touchOffset.y,0f);
	}

	public float getSolvedDistance(){
		if(_finger == null ){
			return 0f;
		}
		// A nonzero axis pins that finger coordinate to the start, so constraintAxis (1,0) locks x
		// and only vertical movement counts. This writes into the finger's own position and also
		// sets the dragDiff that update_finger uses.
		if (constraintAxis.sqrMagnitude != 0) {
			if (constraintAxis.x != 0) {
				_finger.worldPosition.x = _startPosition.x;
			}
			if (constraintAxis.y != 0) {
				_finger.worldPosition.y = _startPosition.y;
			}
		}
		dragDiff = _finger.worldPosition - _startPosition;
		return Vector3.Distance(_startPosition,_finger.worldPosition);
	}
}
