/*
 * Passes when the number of properties a MachineLogic currently holds satisfies the chosen
 * comparison against count, for example LowerEqual with count 2.
 */
using UnityEngine;
using UnityEngine.Events;

public class PropCheckLogicPropertyCount : PropModule
{
    public MachineLogic logic;
    public MathTools.eComparisonType comparisonType;
    public int count;

    protected override bool check()
    {
        return MathTools.comparisonCheck(logic.getProperties().Count, comparisonType, count);
    }

    public override string getSummary()
    {
        return "Check the number of properties on a machine logic";
    }
}
