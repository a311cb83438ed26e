/*
 * Plays a PropAnimator between two inspector ratios. It starts at animStart, or at the current
 * ratio when startAtCurrent is set, and both aims for and ends at animEnd.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Events;
using UnityEngine.UI;


public class PropAnimatorFromTo : PropAnimator
{
    [SerializeField, Range(0, 1)] private float animStart;
    [SerializeField, Range(0, 1)] private float animEnd;
    public override float getStartValue()
    {
        if (startAtCurrent)
            return base.getStartValue();

        return animStart;
    }

    public override float getAimValue()
    {
        return animEnd;
    }

    public override float getEndValue()
    {
        return animEnd;
    }
}
