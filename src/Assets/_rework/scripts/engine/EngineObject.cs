/*
 * Base for objects driven by the EngineManager. Each one moves through IDLE, BUILT, SETUP and
 * LIVE. Start builds the object, checks that its root's name begins with "(" or "[", and
 * subscribes it to SceneStartuper's data lists. The first new-data call runs the one-time setup,
 * and the completion call makes the object LIVE and, by default, adds it to EngineManager.list.
 * From then on EngineManager calls update each frame, which runs updateEngine only while the
 * object is LIVE. unlink undoes the subscription and the registration.
 */
using UnityEngine;
using System.Collections.Generic;

public class EngineObject : BaseObject
{
    public enum LoadState
    {
        IDLE,
        BUILT, // variable initialisation complete
        SETUP, // target target variables
        LIVE   // object is active
    }

    protected HomoScene _scene;
    protected Transform _t;

    protected bool _engineSetupOnce = false;

    protected LoadState _engineState = LoadState.IDLE;
    protected bool subscribeToUpdateOnSetup = true;
    
    void Awake()
    {
        // Unity does not call Start on a component that is disabled, so an object failing precheck
        // is neither built nor subscribed.
        if (!precheck())
        {
            enabled = false;
            return;
        }

    }

    protected virtual bool precheck()
    {
        return true;
    }

    void setEngineState(LoadState newState)
    {
        if(_engineState != newState)
        {
            LogHomo.engineo(name + " >> update state from " + _engineState + " to " + newState, this);

            _engineState = newState;
        }
    }

    protected virtual void build()
    {
        LogHomo.engineo(name + " >> Build", this);
        _t = transform;
        setEngineState(LoadState.BUILT);
    }

    protected virtual void Start()
    {
        LogHomo.engineo(name + " >> Start", this);
        build();

        // The object is already BUILT at this point; when the check fails, it returns before
        // subscribing, so SceneStartuper data does not reach it.
        if(!checkFrameworkCompatibility())
        {
            Debug.LogError(name + " need to be on a framework carrier",gameObject);
            return;
        }
        
        
        setup_listener(true);
    }
    protected virtual bool checkFrameworkCompatibility()
    {
        string target = transform.root.name;

        if(target.StartsWith("(") == false && target.StartsWith("[") == false)
        {
            Debug.Log("all EngineObjects need to be child of a '[' or '(' frameworkObject | root : " + target + " | go name : " + gameObject.name,gameObject);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Runs engineSetupOnce only on the first call; engineOnNewData runs on every call.
    /// </summary>
    protected void onNewDataAvailable()
    {
        if (!_engineSetupOnce)
        {
            engineSetupOnce();
        }
        engineOnNewData();
    }

    protected virtual void engineOnNewData()
    {
        LogHomo.engineo(name + " >> new data", this);
    }
    protected virtual void engineSetupOnce()
    {
        setEngineState(LoadState.SETUP);
        _engineSetupOnce = true;

        sBasicInfo = "<b>{" + GetType().Name + "} " + name + "</b>";
        LogHomo.engineo("<b>" + name + "</b> >> setup ONCE", this);
    }

    
    /// <summary>
    /// Also enables the component again, which may have been turned off in Awake.
    /// </summary>
    public virtual void engineSetupComplete()
    {
        enabled = true;

        
        setEngineState(LoadState.LIVE);
        if (subscribeToUpdateOnSetup)
            setActivity(true);

        LogHomo.engineo("<b>" + name + "</b> >> setup COMPLETE", this);
    }

    public virtual void debugActivation()
    {
    }

    public void update()
    {
        if (!canUpdate())
        {
            return;
        }
        updateEngine();
    }

    protected virtual void updateEngine()
    {

    }

    /// <summary>
    /// Subclasses that override this should keep the LIVE requirement, since EngineManager may call
    /// update before setup completes.
    /// </summary>
    protected virtual bool canUpdate()
    {
        if(_engineState != LoadState.LIVE)
        {
            return false;
        }
        return true;
    }

    protected virtual void event_pause()
    {

    }
    protected virtual void event_unpause()
    {

    }

    protected void setup_listener(bool activ)
    {
        LogHomo.engineo(name + " >> Setup Listener (" + activ + ")", this);
        if (activ)
        {
            SceneStartuper.onNewData.Add(onNewDataAvailable);
            SceneStartuper.onNewDataComplete.Add(engineSetupComplete);
        }
        else
        {
            SceneStartuper.onNewData.Remove(onNewDataAvailable);
            SceneStartuper.onNewDataComplete.Remove(engineSetupComplete);
        }
    }

    protected void setActivity(bool flag)
    {
        EngineManager manager = EngineManager.get();
        if (manager == null)
        {
            return;
        }

        if (manager.list == null)
        {
            return;
        }

        // The IndexOf check keeps an object from being listed twice.
        if (flag)
        {
            if (manager.list.IndexOf(this) < 0)
            {
                manager.list.Add(this);
            }
        }
        else
        {
            for (int i = manager.list.Count - 1; i >= 0; i--)
            {
                if (manager.list[i] == this)
                {
                    manager.list.RemoveAt(i);
                    break;
                }
            }
        }
    }

    public virtual void unlink()
    {
        setup_listener(false);
        setActivity(false);
    }

    /// <summary>
    /// Outside play mode this skips unlink, so the manager is not built there.
    /// </summary>
    void OnDestroy()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        unlink();
    }

    public void assignScene(HomoScene scene)
    {
        _scene = scene;
    }

    public bool isSetuping()
    {
        return _engineState == LoadState.SETUP;
    }
    public bool isLive()
    {
        
        return _engineState == LoadState.LIVE;
    }
    public bool isUpdating()
    {
        return EngineManager.get().list.IndexOf(this) > -1 && canUpdate();
    }
    public string getEngineStateToString()
    {
        return _engineState.ToString();
    }

    public string getTypeName()
    {
        return GetType().Name;
    }

    /// <summary>
    /// Set in engineSetupOnce, so toString before setup shows only the two flags.
    /// </summary>
    string sBasicInfo = string.Empty;

    public override string toString()
    {
        info = sBasicInfo;

        info += " canUpdate ? " + canUpdate();
        info += " isUpdating ? " + isUpdating();
        return info;
    }
}
