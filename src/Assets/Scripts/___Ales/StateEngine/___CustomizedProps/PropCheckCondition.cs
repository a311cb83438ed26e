/*
 * Holds the state machine until a Condition's value passes the chosen comparison with target.
 * check evaluates the condition again on every call.
 */
using UnityEngine;

public class PropCheckCondition : PropModule {
	[ComponentPicker]
	public Condition condition;

    public MathTools.eComparisonType comparaision = MathTools.eComparisonType.GreaterEqual;
    [Range(0,1)]
    public float target = 1;

    protected override void launch () {
        base.launch();
	}
	protected override bool check(){
        // For example, with GreaterEqual and a target of 1, a condition at 0.8 keeps waiting.
        return MathTools.comparisonCheck(condition.checkCondition(), comparaision, target);
	}

    public override string getSummary()
	{
		return "wait for condition to be true";
	}
}
