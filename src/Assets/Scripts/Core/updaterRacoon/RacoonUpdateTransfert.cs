/*
 * Each update moves rangeTarget toward rangeOrigin's progress mapped through remap; a non-zero
 * addedValue offsets it and wraps into [0,1), so 0.8 plus 0.3 gives 0.1. The result is applied
 * instantly, by Lerp or by MoveTowards with step GameTime.deltaTime * transfertPower.
 */
using UnityEngine;

public class RacoonUpdateTransfert : RacoonUpdate {

	public float addedValue;
	public EngineRange rangeOrigin;
	public eTransfertType transfertType = eTransfertType.MoveToward;
	public float transfertPower = 8;
	public AnimationCurve remap = AnimationCurve.Linear( 0, 0, 1, 1 );

	protected override void updateRacoon() {
		float value = remap.Evaluate( rangeOrigin.getProgress() );
		if(addedValue != 0)
			value = Mathf.Repeat( value + addedValue, 1f );

		switch( transfertType ) {
			case eTransfertType.Instant:
				rangeTarget.setProgress( value, false );
				break;
			case eTransfertType.Lerp:
				rangeTarget.setProgress( Mathf.Lerp( rangeTarget.getProgress(), value, GameTime.deltaTime * transfertPower ), false );
				break;
			case eTransfertType.MoveToward:
				rangeTarget.setProgress( Mathf.MoveTowards( rangeTarget.getProgress(), value, GameTime.deltaTime * transfertPower ), false );
				break;
			default:
				Debug.LogWarning("Type de Transfert ("+transfertType+") pas implémenté dans "+GetType().Name, gameObject );
				break;
		}
	}

}
