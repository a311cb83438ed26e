/*
 * Finds the point at a fraction of a LineRenderer's total length by walking its segments.
 */
using UnityEngine;

public static class LineRendererExtensions
{
	// the world point at a ratio (0..1) of the line's length
	public static Vector3 getPositionAtProgress(this LineRenderer line, float progress)
	{
		int count = line.positionCount;
		if (count == 0) return line.transform.position;

		float length = 0f;
		// Sums the distances between consecutive points to get the total length.
		for (int i = 1; i < count; i++) length += Vector3.Distance(line.GetPosition(i - 1), line.GetPosition(i));

		// For points (0,0,0), (2,0,0), (2,3,0), the length is 5, so progress 0.6 leaves 3; the
		// first segment uses 2, and the second lerps at 1/3 to (2,1,0).
		float left = Mathf.Clamp01(progress) * length;
		Vector3 point = line.GetPosition(count - 1);
		for (int i = 1; i < count; i++)
		{
			Vector3 a = line.GetPosition(i - 1), b = line.GetPosition(i);
			float segment = Vector3.Distance(a, b);
			if (left <= segment)
			{
				// A zero-length segment yields its start point instead of dividing by zero.
				point = segment > 0f ? Vector3.Lerp(a, b, left / segment) : a;
				break;
			}
			left -= segment;
		}
		return line.useWorldSpace ? point : line.transform.TransformPoint(point);
	}
}
