/*
 * Stores the screen resolution at startup and resizes the window, either directly or by dividing
 * the stored size; init must run before the divider overload.
 */
using UnityEngine;

public class ResolutionSeter
{
	public static Resolution baseResolution;

	public static void init()
	{
		baseResolution = Screen.currentResolution;
	}

	public static void setResolution(int w, int h)
	{
		Screen.SetResolution(w, h, Screen.fullScreen);
	}

	public static void setResolution(float divider)
	{
		// For example, a base of 1920 x 1080 with divider 2 gives 960 x 540.
		Screen.SetResolution(
			Mathf.RoundToInt(baseResolution.width / divider),
			Mathf.RoundToInt(baseResolution.height / divider),
			Screen.fullScreen
		);
	}
}
