/*
 * Holds the timeline until the referenced PropAnimator's current time ratio compares Equal to
 * rangeValue. The comparison kind is fixed in a private field, so it cannot be changed from the
 * inspector.
 */
using UnityEngine;


public class PropAnimatorCheck : PropModule
{
    private MathTools.eComparisonType type = MathTools.eComparisonType.Equal;

    [Range(0, 1)]
    public float rangeValue;
    public PropAnimator animator;


    public override string getSummary()
    {
        return "permet d'attendre un moment spé de l'anim avant de continuer la timeline";
    }

    protected override bool check()
    {
        return MathTools.comparisonCheck(animator.getCurrentTimeRatio(), type, rangeValue);
    }
}
