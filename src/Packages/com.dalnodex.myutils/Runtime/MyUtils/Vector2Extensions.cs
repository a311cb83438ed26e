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
}
