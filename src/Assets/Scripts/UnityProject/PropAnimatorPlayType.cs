/*
 * Plays a PropAnimator forward or backward depending on playType. Normal runs from 0 to 1 and
 * Reverse runs from 1 to 0, with the aim and end set to the far end. startAtCurrent is not
 * consulted here.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Events;
using UnityEngine.UI;

public class PropAnimatorPlayType : PropAnimator
{
    public PlayType playType;

    [System.Serializable]
    public enum PlayType
    {
        Normal,
        Reverse
    }

    public override float getStartValue() 
    {
        return playType == PlayType.Reverse ? 1:0;
    }
    
    public override float getAimValue()
    {
        return playType == PlayType.Reverse ? 0:1;
    }

    public override float getEndValue()
    {
        return playType == PlayType.Reverse ? 0:1;
    }
}
