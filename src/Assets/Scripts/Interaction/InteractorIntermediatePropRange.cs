/*
 * Lets other code set range progress directly, clamped to 0..1.
 */
using UnityEngine;

public class InteractorIntermediatePropRange : InteractorBase
{
	public void SetProgress (float range)
	{
		this.range.setProgress( Mathf.Clamp01(range));
	}
}
