/*
 * Forwards each horizontal finger movement larger than 0.1 to onScroll subscribers; smaller jitter
 * is ignored.
 */
using UnityEngine;
using System;

public class InteractorScroll : InteractorBase
{
	public System.Action<float> onScroll;

	protected override void update_finger ()
	{
		base.update_finger ();

		float delta = _finger.deltaPosition.x;
		if (Mathf.Abs(delta) <= 0.1)
			return;

		onFingerMove(delta);
	}

	private void onFingerMove (float delta)
	{
		if (onScroll != null)
		{
			onScroll(delta);
		}
	}

}
