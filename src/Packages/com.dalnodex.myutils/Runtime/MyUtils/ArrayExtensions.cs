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
}
