using UnityEngine;

public static class TransformExtensions
{
	// names from relativeTo (excluded, null for the scene root) down to the transform
	public static string getHierarchyPath(this Transform transform, Transform relativeTo, bool includeSelf)
	{
		string path = includeSelf ? transform.name : string.Empty;
		for (Transform t = transform.parent; t != null && t != relativeTo; t = t.parent)
		{
			path = path.Length > 0 ? t.name + "/" + path : t.name;
		}
		return path;
	}

	public enum eScaleAxis
	{
		XAxis,
		YAxis,
		ZAxis
	}

	// sets one axis of the local scale, keeping the others
	public static void setLocalScale(this Transform transform, eScaleAxis axis, float value)
	{
		Vector3 scale = transform.localScale;
		scale[(int)axis] = value;
		transform.localScale = scale;
	}

	// turns the transform around z so that its right axis points at the target
	public static void lookAt2D(this Transform transform, Vector3 target)
	{
		Vector2 direction = target - transform.position;
		transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
	}
}
