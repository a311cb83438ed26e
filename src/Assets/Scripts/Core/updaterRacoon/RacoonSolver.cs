using UnityEngine;

/// <summary>
/// Computes once, when launched, a value from a range through its curve and feeds it to its target range
/// </summary>
public class RacoonSolver : MonoBehaviour
{
    public EngineRange rangeOrigin;
    public AnimationCurve remap = AnimationCurve.Linear( 0, 0, 1, 1 );
    public EngineRange rangeTarget;

    public float getResult()
    {
        return remap.Evaluate( rangeOrigin != null ? rangeOrigin.getProgress() : 0f );
    }

    public void launch()
    {
        float result = getResult();
        LogHomo.engineo(name + " >> racoon solved : " + result, this);
        if (rangeTarget != null)
        {
            rangeTarget.setProgress( result, false );
        }
    }
}
