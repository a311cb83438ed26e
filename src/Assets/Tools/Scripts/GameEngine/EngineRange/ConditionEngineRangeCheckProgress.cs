/*
 * Compares one EngineRange's aim (with useAim) or its progress against thresholdComparison,
 * scoring 1 on pass. The defaults test for equality with 1, a full range.
 */
using UnityEngine;

public class ConditionEngineRangeCheckProgress : Condition
{
    

    [ComponentPicker()]
    public EngineRange engineRange;

    public bool useAim;

    public MathTools.eComparisonType comparisonType = MathTools.eComparisonType.Equal;

    [Range(0f,1f)]
    public float thresholdComparison = 1f;
    
	public override float checkCondition()
	{        
        float referenceValue = (useAim)? engineRange.getAim() : engineRange.getProgress();

        if (MathTools.comparisonCheck(referenceValue, comparisonType, thresholdComparison))
            return Condition.CONDITION_COMPLETE;

        return Condition.CONDITION_UNCOMPLETE;
    }
}
