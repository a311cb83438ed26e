using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// What a launched coroutine tells : is it done, and who to call when it ends
/// </summary>
public class CoroutineInfo
{
    public Action onEnd;
    protected bool _done;

    // calls back when the coroutine ends, at once if it already ended
    public void setup(Action callback)
    {
        if (callback == null) return;
        if (_done) callback();
        else onEnd += callback;
    }

    public bool isDone()
    {
        return _done;
    }

    public void done()
    {
        _done = true;
        if (onEnd != null) onEnd();
    }
}

/// <summary>
/// Runs coroutines for objects that are not MonoBehaviours, on an object kept across scene loads
/// </summary>
public class CoroutineManager : MonoBehaviour
{
    protected static CoroutineManager manager;

    public static CoroutineManager get()
    {
        if (manager == null)
        {
            manager = ToolsManager.getManager<CoroutineManager>("[CoroutineManager]");
            DontDestroyOnLoad(manager.gameObject);
        }
        return manager;
    }

    // owner : the behaviour the coroutine lives on (it stops with it), the manager otherwise
    public static CoroutineInfo launch(IEnumerator routine, MonoBehaviour owner = null)
    {
        CoroutineInfo info = new CoroutineInfo();
        if (owner == null) owner = get();
        owner.StartCoroutine(process(routine, info));
        return info;
    }

    protected static IEnumerator process(IEnumerator routine, CoroutineInfo info)
    {
        yield return routine;
        info.done();
    }
}
