/*
 * Forwards Unity's OnEnable and OnDisable to overridable hooks. If dontReactOnLoad is set, these
 * are muted for 0.2 seconds after the first enable or disable.
 */
using UnityEngine;

public abstract class EnableBehaviour : MonoBehaviour
{
    protected const float startupDelay = 0.2f;
    public bool dontReactOnLoad = false;
    protected float startupTime = -1;
    
    protected bool canReact()
    {
        // Example: an enable at t=0 records 0 and is muted, and a disable at t=1 passes because 1
        // > 0.2.
        return !dontReactOnLoad || Time.time - startupTime > startupDelay;
    }
    void checkStartupTime()
    {
        if(dontReactOnLoad && startupTime < 0)
        {
            startupTime = Time.time;
        }
    }
    void OnEnable()
    {
        checkStartupTime();
        if (canReact())
        {
            onEnable();
        }
    }

    protected virtual void onEnable()
    {

    }
    
    void OnDisable()
    {
        checkStartupTime();
        if (canReact())
        {
            onDisable();
        }
    }
    protected virtual void onDisable()
    {
    }

    
}
