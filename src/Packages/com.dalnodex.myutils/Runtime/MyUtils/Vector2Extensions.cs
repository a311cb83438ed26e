using UnityEngine;

public static class Vector2Extensions
{
	// rotated counter-clockwise by degrees
	public static Vector2 rotate(this Vector2 v, float degrees)
	{
		float rad = degrees * Mathf.Deg2Rad;
		float sin = Mathf.Sin(rad);
		float cos = Mathf.Cos(rad);
		return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
	}
	// the greater of each component
	public static Vector2 max(this Vector2 a, Vector2 b)
	{
		return Vector2.Max(a, b);
	}
	// where p stands along a -> b, 0 at a and 1 at b (clamped)
	public static float inverseLerp(Vector2 a, Vector2 b, Vector2 p)
	{
		Vector2 ab = b - a;
		float sqr = ab.sqrMagnitude;
		return sqr > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / sqr) : 0f;
	}
}
