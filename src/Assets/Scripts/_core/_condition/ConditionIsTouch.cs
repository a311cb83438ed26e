/*
 * Complete while a finger is down and no InteractionLocker blocks input.
 */
using UnityEngine;

public class ConditionIsTouch : ConditionTouchBase
{
    public override float checkCondition()
    {
        if( !isTouching() ) return CONDITION_UNCOMPLETE;

        return (InputTouchBridge.get().hasFingers()) ? CONDITION_COMPLETE : CONDITION_UNCOMPLETE;
    }

}
