using System.Collections.Generic;
using UnityEngine;

public static class ToolsTransform
{
	// finds a descendant along a path ("a/b/c") : each part is the nearest descendant named so, or else whose name contains it
	public static Transform looselyFindChild(this Transform tr, string path)
	{
		Transform current = tr;
		string[] parts = path.Split('/');
		for (int i = 0; i < parts.Length && current != null; i++)
		{
			if (parts[i].Length == 0) continue;
			Transform found = findInChildren(current, parts[i], true);
			current = found != null ? found : findInChildren(current, parts[i], false);
		}
		return current;
	}

	// the first descendant with that name
	public static Transform fetchInChildren(Transform tr, string childName)
	{
		return findInChildren(tr, childName, true);
	}

	static Transform findInChildren(Transform tr, string part, bool exact)
	{
		Queue<Transform> queue = new Queue<Transform>();
		queue.Enqueue(tr);
		while (queue.Count > 0)
		{
			Transform t = queue.Dequeue();
			foreach (Transform child in t)
			{
				if (exact ? child.name == part : child.name.Contains(part)) return child;
				queue.Enqueue(child);
			}
		}
		return null;
	}
}
