/*
 * Scans a curve's keys for the extreme value or time; the curve between keys is not sampled.
 */
using UnityEngine;

public static class AnimationCurveExtensions
{
	public static float findHighestValue(this AnimationCurve animationCurve)
	{
		// With no keys the loop never runs and the result stays negative infinity. The lowest and
		// earliest searches likewise return positive infinity.
		float highest = float.NegativeInfinity;
		for (int k = 0; k < animationCurve.keys.Length; k++)
		{
			highest = Mathf.Max(highest, animationCurve.keys[k].value);
		}
		return highest;
	}
	public static float findLowestValue(this AnimationCurve animationCurve)
	{
		float lowest = float.PositiveInfinity;
		for (int k = 0; k < animationCurve.keys.Length; k++)
		{
			lowest = Mathf.Min(lowest, animationCurve.keys[k].value);
		}
		return lowest;
	}
	public static float findLatestTime(this AnimationCurve animationCurve)
	{
		float latestTime = float.NegativeInfinity;
		for (int k = 0; k < animationCurve.keys.Length; k++)
		{
			latestTime = Mathf.Max(latestTime, animationCurve.keys[k].time);
		}
		return latestTime;
	}
	public static float findEarliestTime(this AnimationCurve animationCurve)
	{
		float earliestTime = float.PositiveInfinity;
		for (int k = 0; k < animationCurve.keys.Length; k++)
		{
			earliestTime = Mathf.Min(earliestTime, animationCurve.keys[k].time);
		}
		return earliestTime;
	}
}
