/*
 * Keeps a single EngineManager that persists across scenes. The manager ticks every registered
 * EngineObject once per frame. build looks for the manager in this order: the cached static, any
 * instance in the scene, a GameObject named "[engine]", and finally a newly created one. Start
 * caps the frame rate at 30 and runs scene setup steps one frame apart.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class EngineManager : MonoBehaviour
{
    [RuntimeInitializeOnLoadMethod]
    protected static void build()
    {
        if(manager != null)
        {
            return;
        }
        manager = FindObjectOfType<EngineManager>();
        if(manager != null)
        {
            return;
        }

        GameObject engineManagerObject = GameObject.Find("[engine]");

        if(engineManagerObject == null)
        {
            engineManagerObject = new GameObject("[engine]");
        }
        manager = engineManagerObject.GetComponent<EngineManager>();

        
        if(manager == null)
        {
            manager = engineManagerObject.AddComponent<EngineManager>();
        }

        if(manager == null)
        {
            Debug.LogError("wat ?");
        }
    }

    protected static EngineManager manager; 
    /// <summary>
    /// Returns null outside play mode and builds the manager on first use.
    /// </summary>
    public static EngineManager get() 
    {
        if (!Application.isPlaying)
        {
            return null;
        }

        if(manager == null)
        {
            build();
        }
        return manager; 
    }
    [HideInInspector]
    public List<EngineObject> list = new List<EngineObject>();


    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    IEnumerator Start()
    {
        Application.targetFrameRate = 30;
        ResolutionSeter.init();
        DebugInfo.displayDeviceInfo();

        // Each yield delays the next setup step by one frame.
        yield return null;

        SceneCommonAdder.build();

        yield return null;

        SceneTimeline.create();

    }

    void Update()
    {
        int lastCount = list.Count;
        int i = 0;
        // If an update removes an entry, i is not advanced, so the element that shifted into slot
        // i still runs this frame. Example: in [A,B,C], A removes itself, and B, now at index 0,
        // updates next. Entries added during the loop also run this frame.
        while (i < list.Count)
        {
            list[i].update();
            if(list.Count < lastCount)
            {
                lastCount = list.Count;
            }
            else
            {
                i++;
            }
        }
    }
}
