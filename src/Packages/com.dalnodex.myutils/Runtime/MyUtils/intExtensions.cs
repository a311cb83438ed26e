public static class intExtensions
{
	// value from the range [from1, to1] carried to the same place in [from2, to2]
	public static float Remap(this float value, float from1, float to1, float from2, float to2)
	{
		return from2 + (value - from1) / (to1 - from1) * (to2 - from2);
	}
}
