using UnityEngine;

public static class SpriteRendererExtensions
{
	// points of a sprite's rectangle, row by row from the top
	public enum eSpriteAnchor
	{
		TopLeft, TopCenter, TopRight,
		MiddleLeft, MiddleCenter, MiddleRight,
		BottomLeft, BottomCenter, BottomRight,
	}

	// the anchor inside the sprite, from (0,0) at its bottom left to (1,1) at its top right
	static Vector3 toRatio(eSpriteAnchor anchor)
	{
		return new Vector3((int)anchor % 3 * 0.5f, 1f - (int)anchor / 3 * 0.5f, 0f);
	}

	// a point of the sprite given in ratio of its size (0..1 on x and y), in the renderer's local space
	public static Vector3 getSpriteToLocalPosition(this SpriteRenderer rend, Vector3 ratio)
	{
		if (rend.sprite == null) return Vector3.zero;
		Bounds b = rend.sprite.bounds;
		return new Vector3(Mathf.Lerp(b.min.x, b.max.x, ratio.x), Mathf.Lerp(b.min.y, b.max.y, ratio.y), 0f);
	}

	public static Vector3 getSpriteToLocalPosition(this SpriteRenderer rend, eSpriteAnchor anchor)
	{
		return rend.getSpriteToLocalPosition(toRatio(anchor));
	}

	public static Vector3 getSpriteToWorldPosition(this SpriteRenderer rend, Vector3 ratio)
	{
		return rend.transform.TransformPoint(rend.getSpriteToLocalPosition(ratio));
	}

	public static Vector3 getSpriteToWorldPosition(this SpriteRenderer rend, eSpriteAnchor anchor)
	{
		return rend.getSpriteToWorldPosition(toRatio(anchor));
	}
}
