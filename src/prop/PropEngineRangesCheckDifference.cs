/*
 * Scores each pair of EngineRanges by how close their progress values are, averages the scores,
 * and passes when the average reaches threshold; invert reverses the result.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// check if the difference between multiple ranges 
/// </summary>
public class PropEngineRangesCheckDifference : PropModule
{
    [System.Serializable]
    public struct RangeCouple
    {
        public EngineRange range1;
        public EngineRange range2;
        [Range(0, 1)]
        public float tolerance;
    }

    public RangeCouple[] ranges;
    public bool invert = false;
    [Range(0, 1)]
    public float threshold = 1;

    protected override bool check()
    {
        float checkValidation = 0;

        float jumps = ranges.Length;

        foreach (RangeCouple couple in ranges)
        {
            // Dividing each score by the pair count builds the average; with no pairs the sum
            // stays 0, which passes only at threshold 0.
            checkValidation += CheckDifference(couple.range1.getProgress(), couple.range2.getProgress(), couple.tolerance) / jumps;
        }

        bool value = checkValidation >= threshold;

        if (!invert)
            return value;

        return !value;
    }

    private float CheckDifference(float value1, float value2, float tolerance)
    {
        float dif = Mathf.Abs(value1 - value2);

        if (dif <= tolerance)
            return 1;

        // The score falls by the excess over tolerance: tolerance 0.1 and difference 0.3 give 0.8,
        // and an excess of 1 or more gives 0 because Mathf.Lerp clamps.
        float precent = Mathf.Abs(tolerance - dif);
        return Mathf.Lerp(1, 0, precent);
    }

    public override string getSummary()
    {
        return "Check if the difference between multiple Engine Ranges is lower than a value";
    }
}
