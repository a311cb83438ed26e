/*
 * Each update sets target's progress to the warm progress minus the cold progress scaled by
 * warmStep.step, for example 0.8 − 0.4×0.25 = 0.7. check always returns false.
 */
using UnityEngine;

public class PropTemperatureControl : PropModule
{
	public PropRangeStep warmStep;
	public EngineRange warmRange;
	public EngineRange coldRange;
	public EngineRange target;

	public override string getSummary()
	{
		return "pour le puzzle dans le nez qui a besoin des liquides chaud/froid";
	}

	protected override bool check ()
	{
		return false;
	}

	protected override void updateModule ()
	{
		base.updateModule ();
		float a = warmStep.step;
		float b = Mathf.Lerp (0, a, coldRange.getProgress ());
		target.setProgress (warmRange.getProgress()-b, false);
	}
}
