/*
 * Turns a finger's angle around this object into range progress and rotates the target to match.
 * When comebackActive is set and no finger is held, a lever left part-way snaps back to 0.
 */
using UnityEngine;

public class InteractorLever : InteractorBase
{
	public float validationAngle 	= 90f;
	public float maxAngle 	= 90f;
	public bool comebackActive = true;

	#region engine

	protected override void onRelease(InputTouchFinger finger)
	{
		base.onRelease(finger);

		this._finger = null;
	}

	protected override void update_finger()
	{
		base.update_finger();

		Vector3 mpos = _finger.worldPosition;
		mpos.z = _t.position.z;

		solveLeverPosition( mpos );
	}

	protected override void update_noFinger()
	{
		base.update_noFinger();

		if (comebackActive)
		{
			updateComeBack();
		}
	}

	#endregion

	#region logic

	private void updateComeBack()
	{
		float current = range.getProgress();

		if (current >= 1f)
			return;

		if (current <= 0f )
			return;

		if (_finger != null)
			return;

		range.setProgress( 0f );			
	}

	protected void solveLeverPosition (Vector3 refPosition)
	{
		Vector3 pointPos = transform.InverseTransformPoint(refPosition);
		float angle = Vector3.Angle(transform.up, pointPos);

		angle *= pointPos.x >0f ? 1 : -1;
		// The signed angle from transform.up is clamped to -45..maxAngle-45, then mapped so -45
		// gives 0 and validationAngle-45 gives 1. With both angles at 90, a point straight up
		// gives 0.5.
		angle = Mathf.Clamp(angle,-45f, maxAngle - 45f);
		angle = Mathf.InverseLerp(-45f, validationAngle - 45f, angle);

		range.setProgress( angle);
	}

	protected override void updateSymbol ()
	{
		if (target == null)
			return;

		// Reverses the input mapping: progress 0 shows 45 degrees and progress 1 shows
		// -(maxAngle-45), which is -45 with maxAngle 90.
		float angle = Mathf.Lerp( 45f, - (maxAngle - 45f), range.getProgress() );

		target.rotation =  Quaternion.AngleAxis( angle , Vector3.forward);
	}

	public override void setInteractive (bool flag)
	{
		base.setInteractive(flag);
		this._finger = null;
	}

	#endregion

	public override string toString ()
	{
		string res = base.toString();

		res += "\n interactive ? " + isInteractive();
		res += "\n max angle ? " + maxAngle;
		res += "\n valid angle ? " + validationAngle;

		return res;
	}
};
