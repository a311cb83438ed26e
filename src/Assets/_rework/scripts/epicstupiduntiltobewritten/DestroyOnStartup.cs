/*
 * Waits for SceneFetcher to report that external engine loading is complete, and unsubscribes so
 * this runs once. It then waits 15 frames and destroys this whole GameObject immediately.
 */
using UnityEngine;
using System.Collections;

public class DestroyOnStartup :  MonoBehaviour
{
    void Start()
    {
        SceneFetcher.get().externalEngineLoadingComplete += remove;
    }

    protected void remove()
    {
        SceneFetcher.get().externalEngineLoadingComplete -= remove;
        StartCoroutine(processRemove());
    }

    IEnumerator processRemove()
    {
        for(int i=0; i < 15; i++)
        {
            yield return null;
        }
        Debug.Log("loading complete, removing startup camera");
        DestroyImmediate(gameObject);
    }
}
