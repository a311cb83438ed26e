/*
 * Geometric helpers on Bounds: corner lookup, point containment and box overlap, each in a full 3D
 * form and a form that ignores z. The overlap tests first check whether any corner of one box lies
 * inside the other, then fall back to a per-axis interval test.
 */
using UnityEngine;

public static class BoundsExtensions
{
	/// <summary>
	/// Unit-cube corner signs, listed in the same order as eBoundCorner so the enum value indexes
	/// this array.
	/// </summary>
	static readonly Vector3[] boundCorners = new Vector3[]
	{
		new Vector3(-1, -1, -1),
		new Vector3(1, -1, -1),
		new Vector3(-1, 1, -1),
		new Vector3(1, 1, -1),
		new Vector3(-1, -1, 1),
		new Vector3(1, -1, 1),
		new Vector3(-1, 1, 1),
		new Vector3(1, 1, 1)
	};
	public static Vector3 getBoundsCorner(this Bounds bounds, eBoundCorner boundsCorner)
	{
		// Scales extents by the corner's signs: center (0,0,0), extents (1,2,3) and RightTopBack
		// give (1,2,-3).
		return bounds.center + Vector3.Scale(bounds.extents, boundCorners[(int)boundsCorner]);
	}
	public enum eBoundCorner
	{
		LeftBottomBack,
		RightBottomBack,
		LeftTopBack,
		RightTopBack,
		LeftBottomFront,
		RightBottomFront,
		LeftTopFront,
		RightTopFront,
	}
	/// ignore bounds' z-axis
	public static bool contains2D(this Bounds leftBounds, Vector2 point)
	{
		// Edges count as inside: a point exactly on a face passes every check.
		if (leftBounds.center.x - leftBounds.extents.x > point.x)
		{
			return false;
		}
		if (leftBounds.center.x + leftBounds.extents.x < point.x)
		{
			return false;
		}

		if (leftBounds.center.y - leftBounds.extents.y > point.y)
		{
			return false;
		}
		if (leftBounds.center.y + leftBounds.extents.y < point.y)
		{
			return false;
		}

		return true;
	}
	public static bool contains(this Bounds leftBounds, Vector3 point)
	{
		if (leftBounds.center.x - leftBounds.extents.x > point.x)
		{
			return false;
		}
		if (leftBounds.center.x + leftBounds.extents.x < point.x)
		{
			return false;
		}

		if (leftBounds.center.y - leftBounds.extents.y > point.y)
		{
			return false;
		}
		if (leftBounds.center.y + leftBounds.extents.y < point.y)
		{
			return false;
		}

		if (leftBounds.center.z - leftBounds.extents.z > point.z)
		{
			return false;
		}
		if (leftBounds.center.z + leftBounds.extents.z < point.z)
		{
			return false;
		}

		return true;
	}

	/// ignore bounds' z-axis
	public static bool overlaps2D(this Bounds leftBounds, Bounds rightBounds)
	{
		for (int c = 0; c < boundCorners.Length; c++)
		{
			if (leftBounds.contains2D((rightBounds.center + Vector3.Scale(rightBounds.extents, boundCorners[c]))))
			{
				return true;
			}
		}
		for (int c = 0; c < boundCorners.Length; c++)
		{
			if (rightBounds.contains2D((leftBounds.center + Vector3.Scale(leftBounds.extents, boundCorners[c]))))
			{
				return true;
			}
		}
		// This interval test alone returns true for any overlap on x and y, including crossing
		// boxes where no corner lies inside the other.
		return leftBounds.min.x <= rightBounds.max.x && rightBounds.min.x <= leftBounds.max.x && leftBounds.min.y <= rightBounds.max.y && rightBounds.min.y <= leftBounds.max.y;
	}

	public static bool overlaps(this Bounds leftBounds, Bounds rightBounds)
	{
		for (int c = 0; c < boundCorners.Length; c++)
		{
			if (leftBounds.contains((rightBounds.center + Vector3.Scale(rightBounds.extents, boundCorners[c]))))
			{
				return true;
			}
		}
		for (int c = 0; c < boundCorners.Length; c++)
		{
			if (rightBounds.contains((leftBounds.center + Vector3.Scale(leftBounds.extents, boundCorners[c]))))
			{
				return true;
			}
		}
		// Bounds.Intersects also covers boxes that cross without either holding a corner of the
		// other.
		return leftBounds.Intersects(rightBounds);
	}
}
