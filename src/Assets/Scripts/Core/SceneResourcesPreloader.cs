/*
 * Reads a scene's manifest text asset, named after the scene name taken from its path. It then
 * runs Resources.Load on each listed path inside a coroutine hosted by CoroutineManager, and calls
 * onDone through CoroutineInfo once the list is done.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads ahead the resources that a scene lists in its manifest (Resources/scenes-manifests/[scene] : one resource path a line)
/// </summary>
public class SceneResourcesPreloader
{
    protected const string manifestFolder = "scenes-manifests/";

    protected static TextAsset getManifest(string sceneName)
    {
        return Resources.Load<TextAsset>(manifestFolder + SceneFetcher.extractSceneNameFromScenePath(sceneName));
    }

    public static bool hasSceneResourcesManifest(string sceneName)
    {
        return getManifest(sceneName) != null;
    }

    public static void preloadSceneResources(string sceneName, Action onDone)
    {
        // The manifest must exist (see hasSceneResourcesManifest); getManifest returns null
        // otherwise, and .text would then throw.
        CoroutineManager.launch(processPreload(getManifest(sceneName).text.Split('\n'))).setup(onDone);
    }

    // one resource a frame
    protected static IEnumerator processPreload(string[] paths)
    {
        for (int i = 0; i < paths.Length; i++)
        {
            // Trim removes the '\r' of CRLF lines; blank lines are skipped without waiting a
            // frame.
            string path = paths[i].Trim();
            if (path.Length == 0) continue;
            if (Resources.Load(path) == null)
            {
                Debug.LogWarning("SceneResourcesPreloader | no resource at " + path);
            }
            yield return null;
        }
    }
}
