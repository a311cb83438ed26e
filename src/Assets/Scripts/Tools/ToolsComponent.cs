using System.Collections.Generic;
using UnityEngine;

public static class ToolsComponent
{
	// the components under root, down to depth levels (-1 : all), leaving out those on ignore
	public static T[] fetchAllComponents<T>(Transform root, int depth, Transform ignore) where T : Component
	{
		List<T> list = new List<T>();
		fetch(root, depth, ignore, list);
		return list.ToArray();
	}

	static void fetch<T>(Transform tr, int depth, Transform ignore, List<T> list) where T : Component
	{
		if (tr != ignore)
		{
			list.AddRange(tr.GetComponents<T>());
		}
		if (depth == 0) return;
		foreach (Transform child in tr)
		{
			fetch(child, depth - 1, ignore, list);
		}
	}
}
