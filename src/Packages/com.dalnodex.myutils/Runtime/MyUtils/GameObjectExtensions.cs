/*
 * Strips each "(Clone)" from the name, as Instantiate appends to copies.
 */
using UnityEngine;

public static class GameObjectExtensions
{
	public static void removeCloneName(this GameObject gameObject)
	{
		gameObject.name = gameObject.name.Replace("(Clone)", string.Empty);
	}
}
