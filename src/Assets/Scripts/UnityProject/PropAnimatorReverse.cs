/*
 * Plays a PropAnimator backward. It starts at 1, or at the current ratio with startAtCurrent, and
 * aims for and ends at 0.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Events;
using UnityEngine.UI;


public class PropAnimatorReverse : PropAnimator
{
    public override float getStartValue() 
    {
        if (startAtCurrent)
            return base.getStartValue();
        
        return 1;
    }
    
    public override float getAimValue()
    {
        return 0;
    }

    public override float getEndValue()
    {
        return 0;
    }
}
