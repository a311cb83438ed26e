public static class intExtensions
{
	// value taken from [from1, to1] to the same place in [from2, to2]
	public static float Remap(this float value, float from1, float to1, float from2, float to2)
	{
		return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
	}

	// value within tolerance of target
	public static bool isNear(this float value, float target, float tolerance)
	{
		return System.Math.Abs(value - target) <= tolerance;
	}
}
