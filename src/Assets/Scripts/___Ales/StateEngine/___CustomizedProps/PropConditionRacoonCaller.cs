/*
 * Compares a Condition with threshold once on launch and calls launch directly on one of two
 * RacoonSolver targets. A null target on the chosen side means nothing is called.
 */
using UnityEngine;

public class PropConditionRacoonCaller : PropModule {

    [ComponentPicker]
    public Condition condition;
    [Range(0,1)]
    public float threshold;
    public MathTools.eComparisonType comparaisionType;

    public RacoonSolver targetTrue;
    public RacoonSolver targetFalse;

    protected override void launch()
    {
        base.launch();
        if (MathTools.comparisonCheck(condition.checkCondition(), comparaisionType, threshold))
        {
            if (targetTrue != null)
            {
                targetTrue.launch();
            }
        }
        else
        {
            if (targetFalse != null)
            {
                targetFalse.launch();
            }
        }
    }

    public override string getSummary()
    {
        return "Change le state du prop module local selon la condition";
    }
}
