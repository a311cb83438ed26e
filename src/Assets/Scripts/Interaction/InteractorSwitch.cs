/*
 * Sets range progress to one minus its aim, either when a touch begins or when the held finger is
 * released, as touchType chooses; for example, an aim of 0 gives 1.
 */
using UnityEngine;

public class InteractorSwitch : InteractorBase
{
	public enum actionType
	{
		OnTouchBegin,
		OnTouchEnd
	}

	public actionType touchType;

	#region engine
	protected override void onNewTouchOver ()
	{
		base.onNewTouchOver ();

		if (touchType == actionType.OnTouchBegin)
		{
			range.setProgress( 1f - range.getAim()); 
		}
	
	}

	protected override void onReleaseMyFinger ()
	{
		base.onReleaseMyFinger();

		if (touchType == actionType.OnTouchEnd)
		{
			range.setProgress( 1f - range.getAim());
		}
	}


	#endregion
}
