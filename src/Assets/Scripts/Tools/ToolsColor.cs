/*
 * Returns a copy of the color with only its alpha replaced.
 */
using UnityEngine;

public static class ToolsColor
{
	public static Color setAlpha(this Color color, float alpha)
	{
		color.a = alpha;
		return color;
	}
}
