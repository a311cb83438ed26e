public static class ArrayExtensions
{
	public static T getRandomValue<T>(this T[] array)
	{
		return array[array.getRandomIndex()];
	}
	public static T getLastValue<T>(this T[] array)
	{
		return array[array.getLastIndex()];
	}
	// index of the first value approximately equal to the given one, -1 if none
	public static int findIndex(this float[] array, float value)
	{
		for (int i = 0; i < array.Length; i++)
		{
			// Tolerance comparison, so values differing only by float rounding still match.
			if (UnityEngine.Mathf.Approximately(array[i], value)) return i;
		}
		return -1;
	}
}
