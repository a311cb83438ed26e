/*
 * Queues a state when a Condition fails its comparison, and otherwise lets the state machine
 * continue. launch evaluates the condition to decide whether to queue stateFalse, and solveNext
 * evaluates it again to decide whether to advance.
 */
using UnityEngine;

public class PropConditionChangeStateIfFalse : PropModule {

    [ComponentPicker]
    public Condition condition;
    [Range(0,1)]
    public float threshold;
    public MathTools.eComparisonType comparaisionType;

    [PropNamePicker]
    public string propNameFalse;
    [PropStateNamePicker(propVarName = "propNameFalse")]
    public string stateFalse;
    protected PropBase propTargetFalse;

    public override void setup()
    {
        base.setup();

        propTargetFalse = propNameFalse.Length <= 0 ? propParent : PropBase.getPropByName(propNameFalse);
    }

    protected override void launch()
    {
        base.launch();
        if (!MathTools.comparisonCheck(condition.checkCondition(), comparaisionType, threshold))
        {
            if (!string.IsNullOrEmpty(stateFalse)){
                propTargetFalse.queueState(stateFalse, false, 0);
            }
        }
    }

    protected override void solveNext()
    {
        // The condition is evaluated anew here, so the result can differ from the one seen at
        // launch. While it fails, base.solveNext is not called and the module does not move on.
        if (MathTools.comparisonCheck(condition.checkCondition(), comparaisionType, threshold))
        {
            base.solveNext();
        }
    }

    public override string getSummary()
    {
        return "Change le state du prop module local si la condition est fausse, sinon, continue";
    }
}
