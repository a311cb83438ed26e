using UnityEngine;

public static class intExtensions
{
	// the value moved from the range from1..to1 to the range from2..to2 (not clamped)
	public static float Remap(this float value, float from1, float to1, float from2, float to2)
	{
		return from2 + (value - from1) / (to1 - from1) * (to2 - from2);
	}
}
