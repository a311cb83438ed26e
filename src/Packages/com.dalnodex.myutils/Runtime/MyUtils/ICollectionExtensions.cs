/*
 * Small helpers on collections: a null-or-empty check, random and last index, and a last-item
 * removal.
 */
using System.Collections.Generic;

public static class ICollectionExtensions
{
	public static bool isNullOrEmpty<T>(this ICollection<T> collection)
	{
		return collection == null || collection.Count == 0;
	}
	public static int getRandomIndex<T>(this ICollection<T> collection)
	{
		// Integer Range excludes its maximum, giving 0 to Count-1, or 0 for an empty collection.
		return UnityEngine.Random.Range(0, collection.Count);
	}
	public static int getLastIndex<T>(this ICollection<T> collection)
	{
		return collection.Count - 1;
	}
	public static bool contains<T>(this ICollection<T> collection, T item)
	{
		return collection.Contains(item);
	}

	public static void removeLast<T>(this IList<T> list)
	{
		list.RemoveAt(list.Count - 1);
	}
}
