using System;
using System.Linq;
using UnityEngine;

public enum PropModuleState {
    UNKNOWN = 0,
    SETUP,
    LAUNCH,
    CHECK,
    END,
    STOP,
}

/// <summary>
/// Lifecycle runs SETUP, then LAUNCH, then CHECK, then END or STOP. Modules on one GameObject form
/// a chain through nextModule, in component order.
/// </summary>
public abstract class PropModule : EngineObject, ISummaryInspector {
    public       bool   startChildOnLaunch;

    private         PropModuleState     _state;
    private         float               _stateTimestamp;
    protected       PropModule          nextModule;
    protected       PropState           propStateOwner      = null;
    protected       PropBase            propParent          = null;
    protected       Transform           myState;
    protected       bool                debugPress;

    #region  Native methods
    protected PropModule() {
    }
    protected override void build() {
        base.build();
        subscribeToUpdateOnSetup = false;
    }
    #endregion

    #region PropModule (public API)
    public abstract string getSummary();

    /// <summary>
    /// fetch parent, child, connexion and kickstart setup on them.
    /// But doesn't start itself at this point unlike others engines's setups.
    /// </summary>
    public virtual void setup() {
        setState(PropModuleState.SETUP);
        fetchOwner();
        fetchChild();

        // Setup recurses along the chain, so setting up the first module sets up every following
        // one and leaves each inactive until launched.
        if (nextModule != null) {
            nextModule.setup();
        }
        setActivity(false);
    }

    /// <summary>
    /// try to fetch the next module of the list, in very restrictive context !
    /// </summary>
    protected void fetchChild() {
        PropModule[] mods = gameObject.GetComponents<PropModule>();

        for (int i = 0; i < mods.Length; i++) {
            // Keeps the first match, and keeps any module already assigned through assignNext.
            if (nextModule != null)
                continue;

            PropModule comp = mods[i];

            // The next module is the component right after this one. The last component gets none.
            if (comp == this && i  < mods.Length -1) {
                nextModule = mods[i + 1];
            }
        }
    }

    /// <summary>
    /// Fetch parent of this prop module
    /// </summary>
    protected void fetchOwner() {
        propParent = transform.GetComponentInParent<PropBase>();
        if (propParent == null) {
            if(Application.isPlaying)
                Debug.LogWarning("You need a PropBase parent for PropModule on '" + name + "'", gameObject);
            return;
        }

        // Any name containing "sub" resolves its state against the parent transform.
        Transform match = name.Contains("sub") ? transform.parent : transform;

        propStateOwner = propParent.getStateByName(name, true, match);

        if (Application.isPlaying && propStateOwner == null) {
            Debug.LogError("couldn't find state owner for module <b>" + GetType() + "</b> on state <b>" + name + "</b> , parent ? " + match.name , transform);
            return;
        }
        if(isSub()) {
            myState = transform.parent;
        }
        else {
            myState = transform;
        }
    }

    /// <summary>
    /// UP from launchModule
    /// used in PropBase to start the first module, and then within the module if "NextModule" isn't null
    /// you may call this function from the outside if you know what you're doing.
    /// </summary>
    public void callLaunch() {
        // LAUNCH is set before launch(), so hasModuleStarted() is already true inside it.
        setState(PropModuleState.LAUNCH);
        LogHomo.prop(GetType() + " | callLaunch() | launching prop module (tr parent name : <b>" + transform.parent.name + "</b>)", this);
        launch();
        // With startChildOnLaunch, the next module starts together with this one. solveNext then
        // does not launch it again.
        if (startChildOnLaunch && nextModule != null) {
            nextModule.callLaunch();
        }
        // Set after launch() returns, so this replaces whatever state launch() set, including END
        // from an early end().
        setState(PropModuleState.CHECK);
    }

    /// <summary>
    /// Do stuff that preceeds the "check" call
    /// fe : play animation, sound event, particles, set variables...
    /// </summary>
    protected virtual void launch() {
        setActivity(true);
    }

    protected virtual bool needDelay() {
        return false;
    }
    /// <summary>
    /// Update loop
    /// </summary>
    protected override void updateEngine() {
        base.updateEngine();
        if (Input.GetKeyUp(KeyCode.Space)) {
            skip();
        }
        // On the frame check() passes, updateModule() is not called.
        if (_state == PropModuleState.CHECK) {
            if (check()) {
                end();
            } else {
                updateModule();
            }
        }
    }
    protected virtual void updateModule() {
    }

    /// <summary>
    /// Should this module end (true) or continue (false)
    /// </summary>
    protected virtual bool check() {
        return true;
    }
#region LifeCycle


    /// <summary>
    /// returns false unless phase is set to CHECK
    /// </summary>
    protected override bool canUpdate() {
        // Blocks updates in every phase except CHECK.
        return _state == PropModuleState.CHECK && base.canUpdate();
    }
    
    public virtual void stop() {
        setState(PropModuleState.STOP);

        // forward to next
        if (nextModule != null) {
            // STOP propagates down the chain, so stopping the first module stops all later ones.
            nextModule.stop();
        }
    }

    protected virtual void skip() {
        
    }
    /// <summary>
    /// called to end the Prop and signal the end of all this
    /// </summary>
    protected void end() {
        LogHomo.prop(name + " >> <color=red>End</color>", this);
        // Deactivation happens before the STOP test, so a stopped module is deactivated without
        // running endProcess or solveNext.
        setActivity(false);
        if (_state == PropModuleState.STOP) {
            return;
        }
        setState(PropModuleState.END);

        endProcess();
        solveNext();
    }

    /// <summary>
    /// End your stuff here (eg. release hand from character because motion is over)
    /// Called when end() is called.
    /// </summary>
    protected virtual void endProcess() {
    }

    protected virtual void solveNext() {
        
        if (nextModule != null) {
            // The chain continues only while this module's state is still the prop's current
            // state, so switching state cuts it off.
            if (!propParent.isCurrentState(myState)) {
                return;
            }
            if (!startChildOnLaunch) {
                nextModule.callLaunch();
            }
        }
        else // no more modules are left to process
        {
            // this can occur when PropAnimator isn't set to loop = false
            // in that case, do not solve next, looper will do it it's part
            if (!propParent.isCurrentState(transform)) {
                return;
            }

            if (PropBase.isSub(transform)) {
                return;
            }

            // clean current behaviour
            if (canClean()) {
                propParent.clearCurrentState();
            }
        }
    }

    protected virtual bool canClean() {

        // Relies on propStateOwner having been found. Returns false while any sub chain still has
        // a module in CHECK.
        PropModule[] allSubs = propStateOwner.subs;

        if (allSubs.Length > 0) {

            for (int i = 0; i < allSubs.Length; i++) {
                if (allSubs[i].isStateActive()) {
                    return false;
                }
            }
        }
        return true;
    }


    /// <summary>
    /// call from parent to toggle it
    /// parent should then warn owner that this prop module toggled, so it can apply event
    /// </summary>
    public void toggle() {
        if (isChecking()) {
            stop();
        } else {
            callLaunch();
        }
    }
#endregion

#region LifeCycle

    /// <summary>
    /// True when this module or any later one in the chain is in CHECK.
    /// </summary>
    public bool isStateActive() {
        if (isChecking()) {
            return true;
        }
        if(nextModule != null) {
            return nextModule.isStateActive();
        }


        return false;
    }

    /// <summary>
    /// Returns if the current state is a "suB" state (silly)
    /// </summary>
    public bool isSub() {
        return name.StartsWith("sub-");
    }
    public float getStateTimestamp() {
        return _stateTimestamp;
    }
    private void setState(PropModuleState newState) {
        _state = newState;
        // unscaledTime keeps timestamps independent of the time scale.
        _stateTimestamp = Time.unscaledTime;
    }
    public bool isAtState(PropModuleState st) {
        return _state == st;
    }

    public bool isChecking() {
        return _state == PropModuleState.CHECK;
    }
    public bool hasModuleStarted() {
        // Depends on enum order: LAUNCH, CHECK, END and STOP all count as started.
        return _state >= PropModuleState.LAUNCH;
    }
    public bool isModuleStopped() {
        return _state == PropModuleState.STOP;
    }
    public bool isModuleDone() {
        return _state == PropModuleState.END;
    }
#endregion
    #region  native (engine !)
    private void OnDrawGizmosSelected() {
        // Editor-only: refreshes the owner lookup while the object is selected outside play mode.
        if (Application.isPlaying) {
            return;
        }
        fetchOwner();
        if (propStateOwner != null)
            propParent.fetchSymbol();
    }
#endregion
    #endregion

    #region Methods scope (public)
    
    protected T getPropBaseComponent<T>(string path) where T : Component {
        return PropBase.getPropBaseComponent<T>(this, path);
    }

    public void assignNext(PropModule next)
    {
        nextModule = next;
    }

    protected virtual void drawGizmosSelected() {}
    #endregion

    #region Methods scope (protected)


    /// <summary>
    /// Debug
    /// </summary>
    public override string toString() {
        info = base.toString();

        if (_state == PropModuleState.CHECK) {
            info += "<color=green>";
        } else {
            info += "<color=orange>";
        }
        info += "\n  state = " + _state.ToString() + "</color>";

        if (nextModule != null) {
            info += "\n  nextModule : " + nextModule.GetType();
        } else {
            info += "\n  no next module";
        }

        return info;
    }

    public string getModuleStateToString() {
        return _state.ToString();
    }

    protected void debugLog(string ct) {
        LogHomo.prop(ct, this);
    }
    #endregion

    #region  Debug (context menu)
    [ContextMenu("set this state")]
    protected void context_setState() {
        Debug.Log("(debug) launched state " + propStateOwner.name + " on " + propParent.name , gameObject);
        propParent.queueState(propStateOwner.name);
    }
#endregion
}
