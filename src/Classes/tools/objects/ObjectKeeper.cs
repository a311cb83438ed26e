/*
 * Keeps its GameObject across scene loads once engine setup completes, then removes only this
 * component on its first engine update, so the object stays persistent.
 */
using UnityEngine;

public class ObjectKeeper : EngineObject
{
	public override void engineSetupComplete()
	{
		base.engineSetupComplete();
		Object.DontDestroyOnLoad(base.gameObject);
	}

	protected override void updateEngine()
	{
		base.updateEngine();
		Object.Destroy(this);
	}
}
