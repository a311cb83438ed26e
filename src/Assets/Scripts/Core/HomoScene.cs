/*
 * Wraps a loaded Unity scene. Every query walks the scene's root objects again through
 * getEngineObjects instead of keeping a list. setupOnce hands the wrapper to each engine object,
 * setPropsToDefaultState launches the live and active props, and unlink detaches the objects
 * before unloading the scene. isCommon is fixed in the constructor from the scene's name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A loaded scene as the engine knows it : its engine objects are set up once, its props launched, and it unloads itself
/// </summary>
public class HomoScene
{
    public Scene scene;
    public bool isCommon;

    protected bool _setup;
    protected bool _removed;

    public HomoScene(Scene sc)
    {
        scene = sc;
        isCommon = SceneFetcher.isCommonScene(sc.name);
    }

    public bool isSetup()
    {
        return _setup;
    }

    // every engine object of the scene, inactive ones included
    public List<EngineObject> getEngineObjects()
    {
        List<EngineObject> list = new List<EngineObject>();
        // An unloaded scene yields an empty list, so later calls on it find no objects.
        if (!scene.isLoaded) return list;
        GameObject[] roots = scene.GetRootGameObjects();
        for (int i = 0; i < roots.Length; i++)
        {
            list.AddRange(roots[i].GetComponentsInChildren<EngineObject>(true));
        }
        return list;
    }

    public void setupOnce()
    {
        // The flag is set here but not checked; callers read isSetup to avoid running setup twice.
        _setup = true;
        List<EngineObject> eos = getEngineObjects();
        for (int i = 0; i < eos.Count; i++)
        {
            eos[i].assignScene(this);
        }
        LogHomo.scenes("scene " + scene.name + " setup, " + eos.Count + " engine objects");
    }

    public void setPropsToDefaultState()
    {
        List<EngineObject> eos = getEngineObjects();
        for (int i = 0; i < eos.Count; i++)
        {
            PropBase prop = eos[i] as PropBase;
            if (prop != null && prop.gameObject.activeInHierarchy && prop.isLive())
            {
                prop.sceneLaunch();
            }
        }
    }

    public void unlink()
    {
        List<EngineObject> eos = getEngineObjects();
        for (int i = 0; i < eos.Count; i++)
        {
            eos[i].unlink();
        }
        if (scene.isLoaded)
        {
            // The unload is asynchronous, so the scene's objects can still exist for a while after
            // this call; _removed is set at once anyway.
            SceneManager.UnloadSceneAsync(scene);
        }
        _removed = true;
    }

    public bool isRemoved()
    {
        return _removed;
    }

    // a prop of this scene whose name contains propName
    public PropBase getPropByName(string propName)
    {
        List<EngineObject> eos = getEngineObjects();
        for (int i = 0; i < eos.Count; i++)
        {
            PropBase prop = eos[i] as PropBase;
            // The match is by substring, and the first hit in hierarchy order wins, so "door"
            // matches a prop named "prop-door".
            if (prop != null && prop.name.Contains(propName))
            {
                return prop;
            }
        }
        return null;
    }
}
