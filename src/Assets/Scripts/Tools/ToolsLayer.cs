/*
 * Tests and sets a GameObject's layer by layer name, or puts it back on the default layer.
 */
using UnityEngine;

public static class ToolsLayer
{
	public static bool hasLayerMask(GameObject go, string layerName)
	{
		return go.layer == LayerMask.NameToLayer(layerName);
	}

	public static void assignLayerMask(GameObject go, string layerName)
	{
		go.layer = LayerMask.NameToLayer(layerName);
	}

	// back to the default layer
	public static void removeLayerMask(GameObject go)
	{
		// Layer 0 is Unity's Default layer.
		go.layer = 0;
	}
}
