/*
 * Each check moves one EngineRange toward targetedValue at a speed, in units per second, read from
 * another range's current progress, and finishes once the moved range is within 0.01 of the
 * target.
 */
using UnityEngine;
using UnityEngine.Events;

public class PropEngineRangeSetProgressByRange : PropModule
{

    public EngineRange movedRange;
    public EngineRange speedVariationRange;

    [Range(0, 1)]
    public float targetedValue = 1;

    public override string getSummary()
    {
        return "Move an Engine range value toward a value that is determined by the value of another Engine Range.";
    }

    protected override bool check()
    {
        if (Mathf.Abs(movedRange.getProgress() - targetedValue) < 0.01f)
        {
            movedRange.setProgress(targetedValue, true);
            return true;
        }
        // If the speed range sits at progress 0, the moved range stays still and the check keeps
        // returning false.
        movedRange.setProgress(Mathf.MoveTowards(movedRange.getProgress(), targetedValue, speedVariationRange.getProgress() * GameTime.deltaTime), false);
        return false;
    }
}
