/*
 * Compares a player-controlled wave with a target wave on each check and drives a feedback prop.
 * When all parameters are within range it queues "winning", and a mismatch while winning queues
 * "stop". The module finishes only once the feedback prop reaches "won". When it ends, the target
 * wave is copied onto the player wave.
 */
using UnityEngine;

public class PropCortexWaveChecker : PropModule {
    public PropBase solvedFeedback;

    public MachineSoundWave wave_target;
    public MachineSoundWave wave_gameplay;

    [Header("debug display")]
    public float[] dark_values;
    public float[] light_values;

	[Header("debug decalage visuel")]
	public float speedOffset;
	public float offsetGameplay;
	public float offsetTarget;

    [Header("validation feedback")]
    public bool cSpeed;
	public bool cAmpl;
	public bool cFreq;
    public bool cOffset;

    [Header("validations range")]
	public float range_speed = 0.04f;
	public float range_ampl = 0.05f;
	public float range_freq = 0.025f;
    public float range_offset = 0.05f;

	public override string getSummary() {
		return "verifie que les waves sont identiques";
	}

	protected override void launch () {
		base.launch ();
	}

	protected override bool check () {

        // This is the only exit, because check returns false in every other case, so the module
        // waits on the feedback prop's state.
        if (solvedFeedback.isAtState("won"))
        {
            return true;
        }

        dark_values[0] = wave_target.getSpeedProgress ();
        dark_values[1] = wave_target.getAmpltProgress ();
        dark_values[2] = wave_target.getFreqProgress ();
        dark_values[3] = wave_target.getRealOffsetProgress ();

        light_values[0] = wave_gameplay.getSpeedProgress ();
        light_values[1] = wave_gameplay.getAmpltProgress ();
        light_values[2] = wave_gameplay.getFreqProgress ();
        light_values[3] = wave_gameplay.getRealOffsetProgress ();

        cOffset = compareValue ( wave_target.getRealOffsetProgress (), wave_gameplay.getRealOffsetProgress (), range_offset );
        cSpeed = compareValue ( wave_target.getSpeedProgress (), wave_gameplay.getSpeedProgress (), range_speed );

		offsetGameplay = Mathf.Abs( wave_gameplay.getOffset () );
		offsetTarget = Mathf.Abs ( wave_target.getOffset () );
		speedOffset = Mathf.Abs ( offsetTarget - offsetGameplay );
		// Offsets wrap over a period of 1, so the shorter way round is kept. For example, 0.1 and
		// 0.95 give 0.85, then min(0.85, 0.15) = 0.15.
		speedOffset = Mathf.Min (speedOffset, 1-speedOffset);

		if ( cSpeed && speedOffset > 0.02f ) {
			cSpeed = false;
		}
		cSpeed = true;
		

        cAmpl = compareValue ( wave_target.getAmpltProgress (), wave_gameplay.getAmpltProgress (), range_ampl );
        cFreq = compareValue ( wave_target.getFreqProgress (), wave_gameplay.getFreqProgress (), range_freq );

        if( !cOffset || !cSpeed || !cAmpl || !cFreq )
        {
            // Once in "winning", any mismatch queues "stop". A mismatch outside that state queues
            // nothing.
            if( solvedFeedback.isAtState("winning"))
            {
                solvedFeedback.queueState("stop", false, 0);
            }
        }
        else if ( !solvedFeedback.isAtState("winning"))
        {
            // The isAtState guard avoids queueing "winning" again on every check while it is
            // already in that state.
            solvedFeedback.queueState("winning", false, 0);
        }
		return false;
	}

    protected bool compareValue(float a, float b, float sensib){
        // The tolerance is inclusive. With a=0.5 and sensib=0.05, b=0.53 gives true and b=0.56
        // gives false.
        if (a < b - sensib || a > b + sensib)
        {
            return false;
        }
        return true;
    }

    protected bool compareVector(Vector2 a, Vector2 b, float sensib) {
        return compareValue( a.sqrMagnitude, b.sqrMagnitude, sensib );
    }

    protected override void endProcess(){
		base.endProcess();

        // Snapping the gameplay wave to the target removes any difference left inside the
        // tolerances.
        wave_gameplay.copyWave(wave_target);
	}
}
