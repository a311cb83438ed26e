/*
 * Passes when the EngineRange's current progress satisfies the chosen comparison against
 * rangeValue; with the defaults, the progress must equal 1.
 */
using UnityEngine;
using UnityEngine.Events;

public class PropEngineRangeCheckProgress : PropModule
{
    [ComponentNamePickerAttribute(typeof(EngineRange))]
    public string engineRangeName;
    public EngineRange engineRange;
    public MathTools.eComparisonType comparisonType = MathTools.eComparisonType.Equal;
    [Range(0, 1)]
    public float rangeValue = 1f;

    public override string getSummary()
    {
        return "Fait un test sur la valeur d'un EngineRange.";
    }

    /// <summary>
    /// Here the lookup runs in setup rather than in one-time setup, and whenever a name is set it
    /// replaces any directly assigned range.
    /// </summary>
    public override void setup()
    {
        base.setup();
        if (!string.IsNullOrEmpty(engineRangeName))
        {
            engineRange = getPropBaseComponent<EngineRange>(engineRangeName);
        }
    }

    protected override void launch()
    {
        base.launch();
    }


    protected override bool check()
    {
        return MathTools.comparisonCheck(engineRange.getProgress(), comparisonType, rangeValue);
    }

    // --------------------------------------------------- debug -------------------------
    public override string toString()
    {
        base.toString();
        // Until a range is resolved, only a placeholder string is returned and the inherited info
        // is left out.
        if (engineRange == null)
        {
            return "engine range not yet set";
        }

        // Appends the live progress, the comparison and the target to the inherited info text.
        info += "\n" + engineRange.getProgress() + "  " + comparisonType.ToString() + "  " + rangeValue;
        return info;
    }
}
