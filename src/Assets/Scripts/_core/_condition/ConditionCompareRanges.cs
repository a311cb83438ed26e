/*
 * Complete when range1's progress, compared with range2's progress through compareType, passes;
 * both ranges must be assigned.
 */
using UnityEngine;

public class ConditionCompareRanges : Condition
{
    public EngineRange range1;

    public MathTools.eComparisonType compareType;

    public EngineRange range2;



    public override float checkCondition()
    {
        if( MathTools.comparisonCheck( range1.getProgress() , compareType , range2.getProgress() ) ) return CONDITION_COMPLETE;
        return CONDITION_UNCOMPLETE;
    }

}
