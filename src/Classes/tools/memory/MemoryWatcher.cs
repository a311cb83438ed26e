/*
 * Debug helper kept as a lazily created plain-class singleton that logs texture and memory use.
 * startFetchingTextures logs the size of the texture behind each scene renderer, then calls check.
 * check, also run by update, logs each loaded texture whose hide flags match none of three exact
 * combinations with its runtime size, then Unity's total allocated, reserved and unused reserved
 * memory.
 */
using UnityEngine;
using UnityEngine.Profiling;

public class MemoryWatcher
{
	protected static MemoryWatcher manager;

	public static MemoryWatcher get()
	{
		if (manager == null)
		{
			manager = new MemoryWatcher();
		}
		return manager;
	}

	protected void check()
	{
		long texturesMemory = 0L;
		int textureCount = 0;
		// Flags are compared for exact equality, so a texture carrying only part of a combination
		// is still logged.
		HideFlags hideFlags = HideFlags.HideAndDontSave | HideFlags.HideInInspector;
		HideFlags editorHideFlags = HideFlags.DontUnloadUnusedAsset | HideFlags.NotEditable | HideFlags.DontSaveInEditor | HideFlags.HideInHierarchy;
		Texture[] textures = Resources.FindObjectsOfTypeAll<Texture>();
		foreach (Texture texture in textures)
		{
			if (texture.hideFlags != HideFlags.HideAndDontSave && texture.hideFlags != hideFlags && texture.hideFlags != editorHideFlags)
			{
				textureCount++;
				long textureMemory = Profiler.GetRuntimeMemorySizeLong(texture);
				Debug.Log("{MemoryChecker} texture name : " + texture.name + " || hideFlags: " + texture.hideFlags.ToString() + ", Memory: " + textureMemory + " bytes");
				texturesMemory += textureMemory;
			}
		}
		Debug.Log("total memory : " + Profiler.GetTotalAllocatedMemoryLong());
		Debug.Log("reserved memory : " + Profiler.GetTotalReservedMemoryLong());
		Debug.Log("unused mem : " + Profiler.GetTotalUnusedReservedMemoryLong());
	}

	public void startFetchingTextures()
	{
		Renderer[] renderers = Object.FindObjectsOfType<Renderer>();
		string text = string.Empty;
		Debug.Log("fetching textures ...");
		for (int i = 0; i < renderers.Length; i++)
		{
			// The logged index is the renderer's position, so it skips numbers where a renderer
			// had no texture.
			text = getTextureInfo(renderers[i]);
			if (text.Length > 0)
			{
				Debug.Log("  #" + i + "  " + text, renderers[i].gameObject);
			}
		}
		check();
	}

	protected string getTextureInfo(Renderer render)
	{
		if (render == null)
		{
			return string.Empty;
		}
		string text = render.name + " : ";
		if (render.transform.parent != null)
		{
			text = text + render.transform.parent.name + " : ";
		}
		SpriteRenderer spriteRenderer = render as SpriteRenderer;
		// Sprite renderers are checked before mesh renderers; other renderer kinds return empty
		// and are not logged.
		if (spriteRenderer != null && spriteRenderer.sprite != null)
		{
			text += " sprite ";
			text += getTextureInfo(spriteRenderer.sprite.texture);
			return text;
		}
		MeshRenderer meshRenderer = render as MeshRenderer;
		if (meshRenderer != null && meshRenderer.sharedMaterial.mainTexture != null)
		{
			text += " mesh ";
			text += getTextureInfo(meshRenderer.sharedMaterial.mainTexture);
			return text;
		}
		return string.Empty;
	}

	protected string getTextureInfo(Texture tex)
	{
		// Formats width, height and pixel count, e.g. a 512 by 256 texture gives "512 x 256 ,
		// 131072".
		return string.Concat(tex.width, " x ", tex.height, " , ", tex.width * tex.height);
	}

	public void update()
	{
		check();
	}
}
