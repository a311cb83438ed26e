/*
 * Carries the target with the finger and reports, as progress, how far the finger has moved from
 * where the touch began, as a fraction of snapDistance.
 */
using UnityEngine;

public class InteractorPlug : InteractorBase
{
	protected Vector2 pos;
	public float snapDistance = 1f;

	protected override void onNewTouchOver ()
	{
		base.onNewTouchOver();
		Debug.Log("new touch over");
		setProgress(0f, false);

		if (target == null)
			return;

		pos = _finger.worldPosition2;
		Debug.Log("new ref pos " +pos);
	}

	protected override void update_finger ()
	{
		base.update_finger ();

		if (target == null)
			return;
		

		updateProgress();
		target.transform.position = _finger.worldPosition2;
	}

	protected override void update_noFinger()
	{
		base.update_noFinger();

		setProgress(0f, false);
	}

	public override void setInteractive (bool flag)
	{
		base.setInteractive (flag);
		reboot();
	}

	protected void updateProgress ()
	{
		// With snapDistance 1, a finger 0.5 units from the touch start gives 0.5; with no finger,
		// progress is held at 0.
		setProgress(Vector2.Distance(_finger.worldPosition2, pos) / snapDistance, false);
	}
}
