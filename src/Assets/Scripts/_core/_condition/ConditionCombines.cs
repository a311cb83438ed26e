/*
 * Combines any number of conditions with one logic operator, testing each child against exactly 0
 * or exactly 1 and returning at the first decisive child.
 */
using UnityEngine;

public class ConditionCombines : Condition {

    public enum combineType {
        and,
        or,
        nand,
        nor,
    }


    public Condition[] conditions;
    public combineType Operator;
    
	public override float checkCondition()
	{
        switch (Operator)
        {
            case combineType.and:

                for (int i = 0; i < conditions.Length; i++)
                {
                    // A partial score such as 0.5 is not 0, so and treats it as met, while or
                    // treats it as unmet because it is not 1.
                    if (conditions[i].checkCondition() == Condition.CONDITION_UNCOMPLETE)
                    {
                        return Condition.CONDITION_UNCOMPLETE;
                    }
                }
                // Also reached with an empty list, so and of nothing is complete.
                return Condition.CONDITION_COMPLETE;

            case combineType.or:

                for (int i = 0; i < conditions.Length; i++)
                {
                    if (conditions[i].checkCondition() == Condition.CONDITION_COMPLETE)
                    {
                        return Condition.CONDITION_COMPLETE;
                    }
                }
                // An empty list makes or incomplete.
                return Condition.CONDITION_UNCOMPLETE;

            case combineType.nand:

                for (int i = 0; i < conditions.Length; i++)
                {
                    if (conditions[i].checkCondition() == Condition.CONDITION_UNCOMPLETE)
                    {
                        // nand is met as soon as one child is exactly 0.
                        return Condition.CONDITION_COMPLETE;
                    }
                }
                return Condition.CONDITION_UNCOMPLETE;

            case combineType.nor:

                for (int i = 0; i < conditions.Length; i++)
                {
                    if (conditions[i].checkCondition() == Condition.CONDITION_COMPLETE)
                    {
                        return Condition.CONDITION_UNCOMPLETE;
                    }
                }
                // nor is met only when no child returns exactly 1, including the empty case.
                return Condition.CONDITION_COMPLETE;
        }

        // Reached only for an operator value outside the four cases.
        return Condition.CONDITION_COMPLETE;
    }

}
