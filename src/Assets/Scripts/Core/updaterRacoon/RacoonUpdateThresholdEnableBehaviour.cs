/*
 * Each update checks rangeTarget's move from last to current progress against every threshold; on
 * a crossing it sets behaviourTarget.enabled to enableBehaviour and, with pulse, straight back to
 * its opposite. Touching a threshold and then leaving past it counts as crossing: with 0.5, Upper
 * fires for 0.5 to 0.6 but not for 0.4 to 0.5.
 */
using UnityEngine;

public class RacoonUpdateThresholdEnableBehaviour : RacoonUpdate {

	public EnableBehaviour behaviourTarget;
	public FloatThreshold[] thresholds = {};
	public bool enableBehaviour = true;
	public bool pulse = true;

	protected override void updateRacoon() {
		float v0 = rangeTarget.getLastProgress();
		float v1 = rangeTarget.getProgress();
		
		for(int a = 0; a<thresholds.Length; a++) {
			if(thresholds[a].hasBeenCrossed( v0, v1 )) {
				behaviourTarget.enabled = enableBehaviour;
				if(pulse) {
					behaviourTarget.enabled = !enableBehaviour;
				}
			}
		}
	}

	[System.Serializable]
	public class FloatThreshold {

		public eThresholdType type;
		[Range(0,1)]
		public float threshold = 0.5f;

		public bool hasBeenCrossed( float lastValue, float currentValue ) {

			switch( type ) {
				case eThresholdType.Lower:
					return ( lastValue >= threshold && currentValue < threshold );

				case eThresholdType.Upper:
					return ( lastValue <= threshold && currentValue > threshold );
				case eThresholdType.LowerOrUpper:
					return (lastValue >= threshold && currentValue < threshold) || 
							( lastValue <= threshold && currentValue > threshold );
				default: break;
			}

			return false;
		}
	}

	public enum eThresholdType {
		Lower = 0,
		Upper = 1,
		LowerOrUpper = 2
	}
}
