using UnityEngine;

public static class ToolsObject
{
	// the names from the root down to the object
	public static string getObjectPath(Transform tr)
	{
		return tr.getHierarchyPath(null, true);
	}
}
