/*
 * Each update turns the change of rangeTarget's progress since last time into a value for range:
 * the difference is scaled, optionally divided by GameTime.deltaTime and made absolute, mapped
 * through remap, then applied instantly, by Lerp or by MoveTowards with step GameTime.deltaTime *
 * transfertPower.
 */
using UnityEngine;

public class RacoonUpdateDeltaToRange : RacoonUpdate {

	public EngineRange range;
	public bool deltaPerSecond;
	public bool absoluteDelta = true;
	public float deltaMultiplier = 1f;
	public AnimationCurve remap = AnimationCurve.Linear( 0, 0, 1, 1 );

	public eTransfertType transfertType = eTransfertType.MoveToward;
	public float transfertPower = 8;

	protected override void updateRacoon() {
		float d = (rangeTarget.getProgress() - rangeTarget.getLastProgress()) * deltaMultiplier;
		if(deltaPerSecond)
			d /= GameTime.deltaTime;
		if(absoluteDelta)
			d = Mathf.Abs(d);
		float rv = remap.Evaluate(d);

		switch( transfertType ) {
			case eTransfertType.Instant:
				// Only the Instant case passes true to setProgress.
				range.setProgress( rv, true );
				break;
			case eTransfertType.Lerp:
				range.setProgress( Mathf.Lerp( range.getProgress(), rv, GameTime.deltaTime * transfertPower ), false );
				break;
			case eTransfertType.MoveToward:
				range.setProgress( Mathf.MoveTowards( range.getProgress(), rv, GameTime.deltaTime * transfertPower ), false );
				break;
			default:
				Debug.LogWarning("Type de Transfert ("+transfertType+") pas implémenté dans "+GetType().Name, gameObject );
				break;
		}
	}

}
