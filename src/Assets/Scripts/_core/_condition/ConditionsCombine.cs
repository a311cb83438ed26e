/*
 * Combines exactly two conditions with and, or, nand or nor, each child counting as met only when
 * it returns exactly 1.
 */
using UnityEngine;

public class ConditionsCombine : Condition {

    public enum combineType {
        and, or, nand, nor
    }

    [ComponentPicker()]
    public Condition condition1;
    public combineType Operator;
    [ComponentPicker()]
    public Condition condition2;
    
	public override float checkCondition()
	{
        switch (Operator)
        {
            case combineType.and :
                // && and || short-circuit, so condition2 is not evaluated when condition1 already
                // decides the result.
                return (condition1.checkCondition() == CONDITION_COMPLETE && condition2.checkCondition() == CONDITION_COMPLETE) ? CONDITION_COMPLETE : CONDITION_UNCOMPLETE;
            case combineType.or :
                 return (condition1.checkCondition() == CONDITION_COMPLETE || condition2.checkCondition() == CONDITION_COMPLETE) ? CONDITION_COMPLETE : CONDITION_UNCOMPLETE; 
            case combineType.nand:
                // nand and nor invert and and or: both children met gives 0 under nand.
                return (condition1.checkCondition() == CONDITION_COMPLETE && condition2.checkCondition() == CONDITION_COMPLETE) ? CONDITION_UNCOMPLETE : CONDITION_COMPLETE;
            case combineType.nor:
                return (condition1.checkCondition() == CONDITION_COMPLETE || condition2.checkCondition() == CONDITION_COMPLETE) ? CONDITION_UNCOMPLETE : CONDITION_COMPLETE;

        }

        return CONDITION_COMPLETE;
    }

    public override string debug()
    {
        // The children are evaluated again by checkCondition after their own debug calls.
        return "C1 : " + condition1.debug() + " " + Operator + " C2 : " + condition2.debug() + " = " + checkCondition();
    }
}
