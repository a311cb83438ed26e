using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// fait un test sur la progression d'un ensemble de engine ranges (fait un test sur la moyenne des engine range)
/// </summary>
public class PropEngineRangesCheckProgress : PropModule
{
    public EngineRangeCheck[] engineRangesCheck = new EngineRangeCheck[1];
    public MathTools.eComparisonType thresholdComparisonType = MathTools.eComparisonType.Equal;
    [Range(0, 1)]
    public float thresholdValue = 1f;

    public override string getSummary()
    {
        return "Fait un test sur la valeur de multiple EngineRanges.";
    }

    public override void setup()
    {
        base.setup();

        for (int i = 0; i < engineRangesCheck.Length; i++)
        {
            // Each entry receives this module in setup, before any check reads it.
            engineRangesCheck[i].setup(this);
        }
    }

    protected override bool check()
    {
        // A single value from all entries is compared with thresholdValue, not each entry on its
        // own.
        return MathTools.comparisonCheck(EngineRangeCheck.averageChecks(engineRangesCheck), thresholdComparisonType, thresholdValue);
    }
}
