/*
 * Picks a random item through getRandomIndex, and builds a string from a char list.
 */
using System.Collections.Generic;

public static class ListExtensions
{
	public static T getRandomValue<T>(this List<T> list)
	{
		return list.RandomItem();
	}
	public static string ToStringExtention(this List<char> chars)
	{
		return new string(chars.ToArray());
	}
	public static T RandomItem<T>(this IList<T> list)
	{
		return list[list.getRandomIndex()];
	}
}
