/*
 * Averages several EngineRangeCheck entries with EngineRangeCheck.averageChecks and compares that
 * average with thresholdValue, scoring 1 on pass.
 */
using UnityEngine;

public class ConditionEngineRangesCheckProgress : Condition
{
    public EngineRangeCheck[] engineRangesCheck = new EngineRangeCheck[1];
    
    public MathTools.eComparisonType thresholdComparisonType = MathTools.eComparisonType.Equal;
    
    [Range(0f,1f)]
    public float thresholdValue = 1f;




    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        // Each entry receives this component once, before any check runs.
        for (int i = 0; i < engineRangesCheck.Length; i++) engineRangesCheck[i].setup(this);
    }

    public override float checkCondition()
    {
        bool conditionComplete = MathTools.comparisonCheck(

            EngineRangeCheck.averageChecks( engineRangesCheck ),
            thresholdComparisonType,
            thresholdValue
            );

        if ( conditionComplete ) return Condition.CONDITION_COMPLETE;

        return Condition.CONDITION_UNCOMPLETE;
    }
}
