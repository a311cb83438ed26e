/*
 * Sets rangeTarget to a weighted difference of two ranges, mapped from [-1,1] to [0,1]; balance
 * 0.5, end 0.8 and start 0.2 give 0.3, then 0.65.
 */
using UnityEngine;

public class RacoonUpdateRangesDelta : RacoonUpdate {

	public EngineRange rangeStart;
	public EngineRange rangeEnd;
	[Header("La proportion entre [Start] et [End]"), Range(0,1)]
	public float rangeBalance = 0.5f;
	public float deltaMultiplier = 1f;

	protected override void updateRacoon() {
		float d = rangeEnd.getProgress() * (1-rangeBalance) - rangeStart.getProgress() * rangeBalance;
		d *= deltaMultiplier;

		float v = Mathf.InverseLerp( -1, 1, d );
 
		rangeTarget.setProgress( v, false );
	}
}
