/*
 * Evaluates a Condition once on launch and queues one of two states, each on its own prop.
 * stateTrue is queued when the comparison with threshold passes, and stateFalse otherwise. Both
 * target props are resolved in setup.
 */
using UnityEngine;

public class PropConditionChangeState : PropModule {

    [ComponentPicker]
    public Condition condition;
    [Range(0,1)]
    public float threshold;
    public MathTools.eComparisonType comparaisionType;

    [PropNamePicker]
    public string propNameTrue;
    [PropStateNamePicker(propVarName="propNameTrue")]
    public string stateTrue;
    protected PropBase propTargetTrue;

    [PropNamePicker]
    public string propNameFalse;
    [PropStateNamePicker(propVarName = "propNameFalse")]
    public string stateFalse;
    protected PropBase propTargetFalse;

    public override void setup()
    {
        base.setup();

        // Resolved only here, so a name changed after setup is not seen. An empty name falls back
        // to propParent.
        propTargetTrue = propNameTrue.Length <= 0 ? propParent : PropBase.getPropByName(propNameTrue);
        propTargetFalse = propNameFalse.Length <= 0 ? propParent : PropBase.getPropByName(propNameFalse);
    }

    protected override void launch()
    {
        base.launch();
        if (MathTools.comparisonCheck(condition.checkCondition(), comparaisionType, threshold))
        {
            // An empty state name skips queueing, so either branch can be left inert.
            if (!string.IsNullOrEmpty(stateTrue)){
                propTargetTrue.queueState(stateTrue, false, 0);
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(stateFalse)){
                propTargetFalse.queueState(stateFalse, false, 0);
            }
        }
    }

    protected override void solveNext()
    {
        base.solveNext();
    }

    public override string getSummary()
    {
        return "Change le state du prop module local selon la condition";
    }
}
