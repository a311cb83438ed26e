using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// permet de doire que les 2 engine range ont un ecart inferieur a une valeur
/// </summary>
public class PropEngineRangeCheckDiference : PropModule
{
    public EngineRange range1;
    public EngineRange range2;
    public bool invert = false;
    public MathTools.eComparisonType comparisonType = MathTools.eComparisonType.LowerEqual;

    [Range(0, 1)]
    public float difference = 0.1f;

    /// <summary>
    /// si c'est une ligne (pas un cercle) verifier en loop
    /// </summary>
    public bool useLoop = true;

    protected override bool check()
    {
        float currentDist = Mathf.Abs(range1.getProgress() - range2.getProgress());
        // With looping, distances past half wrap around, e.g. progresses 0.9 and 0.1 give 0.8,
        // read as 0.2.
        if (useLoop
            && currentDist > 0.5f)
        {
            currentDist = 1 - currentDist;
        }

        // Invert negates the whole comparison, so the module passes exactly when the comparison
        // fails.
        if (!invert)
            return MathTools.comparisonCheck(currentDist, comparisonType, difference);

        return !MathTools.comparisonCheck(currentDist, comparisonType, difference);
    }

    public override string getSummary()
    {
        return "Check if the difference between two ranges is lower than a value";
    }
}
