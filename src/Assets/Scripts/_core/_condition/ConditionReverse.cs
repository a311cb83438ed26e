/*
 * Inverts another condition's score as 1 minus it, so 0.25 becomes 0.75.
 */
using UnityEngine;

public class ConditionReverse : Condition {

    public Condition condition;

	public override float checkCondition()
	{
        return CONDITION_COMPLETE - condition.checkCondition();
    }
}
