/*
 * Drives a prop as a state machine whose states are its direct children named with the state
 * prefix, wrapped in PropState objects in hierarchy order. Setup runs in two steps:
 * engineSetupOnce builds the states, then engineSetupComplete sets up the symbol, every state and
 * every child PropEvent. State changes are deferred: queueState records a name with a priority and
 * a frame, and updateEngine launches it on a later frame, stopping the current state and keeping
 * it as the previous one. Static helpers find props by name across the scene, caching the search
 * once per frame while playing, and resolve state and child transforms by name part.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent( typeof( PropSymbolSprite))][DisallowMultipleComponent]
public class PropBase : EngineObject {
    public const string _prefix_prop = "prop-";
    public const string _prefix_state = "state-";
    public const string _prefix_sub_state = "sub-";
    public const string _default_state = "default";

    /// <summary>
    /// Name of the state waiting to launch; empty means nothing is queued.
    /// </summary>
    protected string _nextState = string.Empty;
    /// <summary>
    /// Priority of the queued state; a new request with a lower level is refused. Starts at -1 and
    /// returns to 0 once the queue is consumed.
    /// </summary>
    protected int _nextStatePrio = -1;
    protected PropSymbol _symbol;
    /// <summary>
    /// Frame on which the state was queued; the launch waits until a later frame.
    /// </summary>
    protected int _nextStateFrame;

    protected PropState _stateCurrent;
    protected PropState _previousState;
    protected PropState[] _states;

    /// <summary>
    /// Set by launchDefaultState; launchState does nothing until it is true, and
    /// engineSetupComplete skips its setup once it is.
    /// </summary>
    protected bool _already_started;
    /// <summary>
    /// Scene-wide cache filled by fetchPropsList and shared by all the static lookups.
    /// </summary>
    protected static PropBase[] props;

    public PropBase() { }

    public static int compareGameObjectName(PropBase propBaseLeft, PropBase propBaseRight) {
        return string.Compare(propBaseLeft.name, propBaseRight.name);
    }

    protected override void build() {
        base.build();
        fetchSymbol( );
    }

    protected override void engineSetupOnce() {
        base.engineSetupOnce();

        // Inactive props build no states here, and engineSetupComplete returns early for them as
        // well.
        if( !gameObject.activeSelf) return;

        generateStates( );
    }

    public override void engineSetupComplete() {
        base.engineSetupComplete();
        if( _already_started) return;

        if( !gameObject.activeSelf) return;

        if( _symbol != null)
            _symbol.setup( );

        if( _states == null) {
            Debug.LogError( "engineSetupComplete | PropBase _states[] is null and should not be. <b>engineSetupOnce()</b> has never been called for Propbase <b>" + name + "</b> ?", gameObject);
            return;
        }
        for( int i = 0; i < _states.Length; i++) {
            _states[i].setup( );
        }
        PropEvent[] pevs = gameObject.GetComponentsInChildren<PropEvent>( );
        for( int i = 0; i < pevs.Length; i++) {
            pevs[i].setup( );
        }
    }

    protected override void updateEngine() {
        base.updateEngine();
        checkNextStateLaunch( );
    }

    protected void checkNextStateLaunch() {
        if( _nextState.Length <= 0) return;

        // A state queued during frame 100 is launched on the first update of frame 101 or later.
        // The queue is cleared before launching, so a state queued during the launch is not
        // compared against the old entry.
        if( Time.frameCount > _nextStateFrame) {
            string stateCopy = _nextState;
            killQueueStateInfo( );
            launchState( stateCopy);
        }
    }

    protected void killQueueStateInfo() {
        _nextState = string.Empty;
        _nextStatePrio = 0;
    }

    public PropSymbol fetchSymbol( ) {
        // Reuses any existing PropSymbol; a PropSymbolSprite is added only when none exists and
        // the GameObject has a SpriteRenderer.
        _symbol = GetComponent<PropSymbol>( );
        if( _symbol == null && gameObject.GetComponent<SpriteRenderer>( ))
            _symbol = gameObject.AddComponent<PropSymbolSprite>( );
        return _symbol;
    }

    public void stopState() {
        // Child events are switched off before the current state is stopped.
        activateEvents( false);
        if( _stateCurrent != null)
            _stateCurrent.stop( );
    }

    public virtual void sceneLaunch() {
        launchDefaultState( );
    }

    protected void launchDefaultState() {
        if( _states == null)
            Debug.LogError( "asking to launch default on " + name + " but no states ...", gameObject);
        PropState initState = getDefaultState( );
        if( initState == null) {
            Debug.LogWarning( "no default state ?");
            return;
        }

        LogHomo.prop( "prop <b>" + name + "</b> is launching default state <b>" + initState.owner.name + "</b>", this);
        PropUpdateBehaviour[] pupb = transform.GetComponentsInChildren<PropUpdateBehaviour>( );
        for( int i = 0; i < pupb.Length; i++)
            pupb[i].play( );

        // Must be set before the queued state launches, since launchState returns without effect
        // while it is false.
        _already_started = true;
        queueState( initState.name);

        MachineLogic ml = gameObject.GetComponent<MachineLogic>();
        if (ml != null)
        {
            ml.setup();
        }
    }

    /// <summary>
    /// Steps to the state that follows the current one in hierarchy order, or the one after the
    /// previous state when none is current. With states [default, open, close] and open current, it
    /// queues close; at close it returns "oobounds".
    /// </summary>
    public string queueNextState() {
        PropState state = _stateCurrent;
        if( state == null) {
            state = _previousState;
        }
        for( int i = 0; i < _states.Length; i++) {
            if( _states[i] == state) {
                if( i + 1 >= _states.Length) {
                    Debug.LogWarning( name + " is asking to go next state but there are none " + (i + 1) + " / " + _states.Length, _states[i].owner.gameObject);
                    return "oobounds";
                }
                return queueState( _states[i + 1].name);
            }
        }
        Debug.LogWarning( "why should this arrive ? no next state to queue ?");
        return "no state to call";
    }

    protected bool checkStateValidity( string stateName) {
        if( !hasStateOfName( stateName)) {
            Debug.LogError( name + " has no state <b>" + stateName + "</b>", gameObject);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the queued name when accepted, "current" if the prop is already at a matching state,
    /// "already" if the same name is queued, a priority message if refused, or empty if no state
    /// matches. Example: after "open" is queued at level 2, "close" at level 1 is refused, while
    /// "close" at level 2 or more replaces it.
    /// </summary>
    public string queueState( string stateName, bool showWarning = false, int prioLevel = 0) {

        if( !checkStateValidity( stateName)) {
            Debug.LogError( stateName + " is not valid ?", gameObject);
            return string.Empty;
        }
        // isAtState is a substring test on the lowercased owner name, so a partial name also
        // counts as current.
        if( isAtState( stateName)) {
            if( showWarning) {
                Debug.LogWarning( "prop : " + name + " queuState(" + stateName + ") but is already at state : " + stateName, gameObject);
            }
            return "current";
        }
        if( stateName == _nextState) {
            if( showWarning)
                Debug.LogWarning( "<b>" + name + "</b> state is already queued", gameObject);
            return "already";
        }
        bool updateState = true;
        // An equal priority replaces the queued state; only a strictly lower level is refused.
        if( prioLevel < _nextStatePrio) updateState = false;

        if( updateState) {
            _nextState = stateName;
            _nextStatePrio = prioLevel;
            // Re-queuing also moves the launch frame to the current frame.
            _nextStateFrame = Time.frameCount;
        } else {
            return _nextState + " (lvl : " + _nextStatePrio + ") priority over " + stateName + " (lvl : " + prioLevel + ")";
        }
        return _nextState;
    }

    /// <summary>
    /// The index follows the order produced by generateStates, where 0 is the default state.
    /// </summary>
    public void queueState( int index) {
        queueState( _states[index].name);
    }

    protected void launchState( string stateName) {
        if( !_already_started) {
            Debug.LogWarning( Time.frameCount + " calling launchState() but prop is not 'already started'  ?-> calling state : '" + stateName + "' on prop : " +name, gameObject);
            return;
        }
        // An empty name falls back to the first state in _states.
        if( stateName.Length <= 0) { // no default state here
            Debug.LogWarning( "il vaut mieux pas faire ça comme ça");
            launchState( getDefaultState());
            return;
        }

        // "state-open" becomes "open" before matching.
        if( stateName.Length > 0) stateName = removeStatePrefix( stateName);

        // Requesting the state that is already playing leaves it running instead of restarting it.
        if( isPlayingState( stateName)) return;

        launchState( getStateByName( stateName));
    }

    protected void launchState( PropState st) {
        // The outgoing state becomes _previousState only when one was current; launching after
        // clearCurrentState keeps the previous state already stored.
        if( _stateCurrent != null) {
            stopState( );
            _previousState = _stateCurrent;
            _stateCurrent = null;
        }

        _stateCurrent = st;
        if( _stateCurrent == null) {
            Debug.LogError( "no state current on propbase " + name + " ?", gameObject);
            return;
        }

        // Child PropEvents are enabled only while the current state's owner name contains "event",
        // and disabled otherwise.
        bool evs = _stateCurrent.owner.name.Contains( "event");
        activateEvents( evs);

        _stateCurrent.launch( );
    }

    protected bool isPlayingState( string nm) {
        if( _stateCurrent == null) return false;
        return _stateCurrent.isStateByName( nm);
    }

    protected PropModule getStartingModuleOfState( Transform state) {
        if( state == null) {
            Debug.LogError( "state is null ? ", gameObject);
            return null;
        }
        return state.GetComponent<PropModule>( );
    }

    public bool hasCurrentState() {
        return _stateCurrent != null;
    }

    /// <summary>
    /// Matches when the lowercased owner name contains stateName, so stateName must be lowercase to
    /// match, and "open" also matches "state-reopen".
    /// </summary>
    public bool isAtState( string stateName) {
        if( _stateCurrent == null) return false;
        if( _stateCurrent.owner == null) return false;
        if( _stateCurrent.owner.name.ToLower( ).Contains( stateName)) return true;
        return false;
    }

    public bool isAtState( PropState state) {
        if( _stateCurrent == null) return false;
        if( _stateCurrent.owner == null) return false;
        if( _stateCurrent == state) return true;
        return false;
    }

    public PropState getPreviousState() {
        return _previousState;
    }

    /// <summary>
    /// With no previous state, only a null or empty name counts as a match.
    /// </summary>
    public bool isPreviousState( string stateName) {
        if( _previousState == null) {
            return string.IsNullOrEmpty( stateName);
        }
        if( _previousState.owner == null) return false;
        return _previousState.owner.name.ToLower( ).Contains( stateName);
    }

    public bool isPreviousState( PropState state) {
        if( _previousState == null) return false;
        if( _previousState.owner == null) return false;
        return _previousState == state;
    }

    /// <summary>
    /// Moves the current state to previous without calling stop on it or touching the events.
    /// </summary>
    public void clearCurrentState() {
        _previousState = _stateCurrent;
        _stateCurrent = null;
    }

    protected PropState getDefaultState() {
        // The default is the first state child in hierarchy order.
        return _states.isNullOrEmpty( ) ? null : _states[0];
    }

    public PropState getCurrentState() {
        return _stateCurrent;
    }

    public bool isCurrentState( Transform tr) {
        if( _stateCurrent == null) return false;
        if( _stateCurrent.owner == tr) return true;
        return false;
    }

    protected void activateEvents( bool activeState) {
        PropEvent[] pevts = gameObject.GetComponentsInChildren<PropEvent>();
        for( int i = 0; i < pevts.Length; i++)
            pevts[i].setActivation( activeState);
    }

    public PropSymbolSprite getSymbolSprite() {
        // The cast throws InvalidCastException when the symbol is a PropSymbol of another type.
        return (PropSymbolSprite)_symbol;
    }

    public PropSymbol getSymbol( ) {
        return _symbol;
    }

    /// <summary>
    /// Returns the first direct child whose name contains childName, not an exact match.
    /// </summary>
    public Transform getChildByName( string childName) {
        for( int i = 0; i < transform.childCount; i++) {
            if( transform.GetChild( i).name.Contains( childName))
                return transform.GetChild( i);
        }
        return null;
    }

    public PropState getStateByTransform( Transform tr) {
        for( int i = 0; i < _states.Length; i++) {
            if( _states[i].owner == tr)
                return _states[i];
        }
        return null;
    }
    /// <summary>
    /// Returns the first state matching the name, optionally including sub states. With refCarry
    /// set, only a state owned by that transform is accepted and other matches are skipped.
    /// </summary>
    public PropState getStateByName( string stateName, bool includeSub = false, Transform refCarry = null) {
        if( _states == null) return null;
        PropState ps = null;

        for( int i = 0; i < _states.Length; i++) {
            ps = null;
            if( _states[i].isStateByName( stateName, includeSub)) {
                ps = _states[i];
            }
            if( refCarry != null && ps != null && ps.owner != refCarry) {
                ps = null;
            }
            if( ps != null) return ps;
        }
        Debug.LogError( "can't locate state state '<b>" + stateName + "</b>' on prop '<b>" + name + "</b>'", gameObject);
        return null;
    }

    protected void generateStates() {
        List<PropState> lst = new List<PropState>();
        // Only direct children are scanned; this order defines the default state, the index
        // numbers and the queueNextState order.
        foreach( Transform t in transform) {
            if( t.name.StartsWith( _prefix_state))
                lst.Add( new PropState( t, this));
        }
        _states = lst.ToArray( );

        if( _states.isNullOrEmpty( )) {
            Debug.LogError( "prop " + name + " has no state ??");
            return;
        }
    }

    public PropState[] getStatesFiltered( string partOfName) {
        List<PropState> res = new List<PropState>();
        for( int i = 0; i < _states.Length; i++) {
            if( _states[i].isStateByName( partOfName))
                res.Add( _states[i]);
        }
        return res.ToArray( );
    }

    public bool hasAlreadyStarted( ) {
        return _already_started;
    }

    public int countStatesOfName( string stateOfName) {
        int count = 0;
        if( _states == null) {
            Debug.LogWarning( "PropBase | states array is not ready for " + name, gameObject);
            return 0;
        }
        // Partial match on each PropState's name, so hasStateOfName accepts any fragment of a
        // state name.
        for( int i = 0; i < _states.Length; i++) {
            if( _states[i].name.Contains( stateOfName))
                count++;
        }
        return count;
    }

    public bool hasStateOfName( string name) {
        return countStatesOfName( name) > 0;
    }

    public override string toString() {

        base.toString();
        PropState cur = getCurrentState();
        if( cur != null) {
            info += "\n current state " + cur.owner.name;
        } else {
            info += "\n no current state";
        }
        if( _previousState != null) {
            info += "\n previous state played : " + _previousState.owner.name;
        } else {
            info += "\n no previous state played";
        }

        return info;
    }

    // STATIC STUFF

    // path : /PATH/TO/PROP_BASE/CHILD
    public static T getPropBaseComponent<T>( Component context, string path) where T : Component {
        // A name starting with the prop prefix is looked up across the scene with GameObject.Find;
        // any other path is resolved under the nearest parent PropBase of context.
        if( path.StartsWith( _prefix_prop)) {
            GameObject go = GameObject.Find( path);
            if( go != null) {
                T co = go.GetComponent<T>( );

                if( co != null) return co;
                else {
                    Debug.LogError( "getPropBaseComponent Cannot find component of type '" + typeof( T) + "' at path '" + path + "'");
                }
            } else {
                Debug.LogError( "getPropBaseComponent Cannot find object at path '" + path + "'", context);
                return null;
            }
            // Reached only when the object exists but lacks the component, so it returns null
            // after the error above.
            return GameObject.Find( path).GetComponent<T>( );
        } else {
            // Requires context to sit under a PropBase; looselyFindChild does the relative lookup
            // from there.
            Transform tr = context.GetComponentInParent<PropBase>().transform.looselyFindChild( path);
            if( tr == null) {
                Debug.LogError( "wrong path for context : " + context.name, context.gameObject);
                return null;
            }
            return tr.GetComponent<T>( );
        }
    }

    public static Transform getStateByIndex( Transform owner, int idx) {
        // idx counts children with the state prefix anywhere in their name, unlike generateStates,
        // which needs the prefix at the start.
        return getPropStates( owner)[idx];
    }

    public static Transform[] getStateSubs( Transform owner) {
        return getChildrenOfType( owner, _prefix_sub_state);
    }

    public static Transform[] getPropStates( Transform owner) {
        return getChildrenOfType( owner, _prefix_state);
    }

    /// <summary>
    /// Direct children only; the match uses Contains, so the part anywhere in a name qualifies.
    /// </summary>
    protected static Transform[] getChildrenOfType( Transform owner, string part) {
        List<Transform> childs = new List<Transform>();
        for( int i = 0; i < owner.childCount; i++) {
            Transform st = owner.GetChild( i);
            if( st.name.Contains( part))
                childs.Add( st);
        }
        return childs.ToArray( );
    }

    // EDITOR GIZMOS STUFF
    [ContextMenu( "setup for sprite")]
    public void context_setup_sprite() {
        // Adds both components without checking for existing ones, then creates "state-default"
        // with a PropSprite at the prop's origin if it is missing.
        gameObject.AddComponent<SpriteRenderer>( );
        gameObject.AddComponent<PropSymbolSprite>( );
        if( transform.Find( "state-default") == null) {
            GameObject go = new GameObject("state-default");
            go.AddComponent<PropSprite>( );
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Logs when the selection has no PropBase but still creates the child, which gets a PropWait
    /// module and the given name as is, without the state prefix being added.
    /// </summary>
    public static void editor_addStateToProp( GameObject selection, string name) {
        GameObject pg = selection;
        if( pg.GetComponent<PropBase>( ) == null) {
            Debug.LogError( "PropBase | must select prop base | selection name : " + selection.name, selection);
        }

        GameObject go = new GameObject( name);
        go.transform.SetParent( pg.transform);
        go.AddComponent<PropWait>( );
    }

    public static string removePropPrefix( string name) {
        // Drops the first prefix-length characters whenever the prefix appears anywhere, so
        // "prop-door" becomes "door".
        if( name.IndexOf( _prefix_prop) > -1)
            name = name.Substring( _prefix_prop.Length, name.Length - _prefix_prop.Length);
        return name;
    }

    public static string addStatePrefix( string name) {
        if( !name.StartsWith( _prefix_state))
            name = _prefix_state + name;
        return name;
    }

    public static string removeStatePrefix( string stateName) {
        if( stateName.IndexOf( _prefix_state) > -1)
            stateName = stateName.Substring( _prefix_state.Length, stateName.Length - _prefix_state.Length);

        return stateName;
    }

    public static bool isSub( Transform tr) {
        // Checks only for "sub", a looser test than the "sub-" part used by getStateSubs.
        if( tr.name.StartsWith( "sub"))
            return true;

        return false;
    }

    public static PropBase fetchPropBaseInParent( Transform tr) {
        PropBase pbase = null;
        // Walks from tr up through its parents and returns the first PropBase found, or null after
        // passing the root.
        while( pbase == null && tr != null) {
            pbase = tr.GetComponent<PropBase>( );
            if( pbase == null)
                tr = tr.parent;
        }
        return pbase;
    }

    public static PropBase[] getProps() {
        // In the editor the list is refetched on every call; while playing it is fetched only when
        // the cache is empty.
        if( !Application.isPlaying) fetchPropsList( );
        if( props == null)
            fetchPropsList( );
        return props;
    }

    public static void fetchPropsList() {
        // While playing, at most one scene search runs per frame; later calls in the same frame
        // reuse the cached array, so props created later in that frame appear from the next frame
        // on.
        if( Application.isPlaying && prop_update_frame == Time.frameCount)
            return;
        props = Object.FindObjectsOfType<PropBase>();
        prop_update_frame = Time.frameCount;
    }

    public static PropBase[] getPropsByName( string propNamePart) {
        PropBase[] propsAll = getProps();
        List<PropBase> propsSelected = new List<PropBase>();
        for( int i = 0; i < propsAll.Length; i++) {
            // Destroyed props can remain in the cached array and compare equal to null, so they
            // are skipped.
            if( propsAll[i] == null) continue;
            if( propsAll[i].name.Contains( propNamePart))
                propsSelected.Add( propsAll[i]);
        }
        return propsSelected.ToArray( );
    }

    /// <summary>
    /// Returns the first prop whose name contains propName, in the order FindObjectsOfType returned
    /// them.
    /// </summary>
    public static PropBase getPropByName( string propName) {
        PropBase[] props = getProps();
        for( int i = 0; i < props.Length; i++) {
            if( props[i] == null) continue;
            if( props[i].name.Contains( propName))
                return props[i];
        }
        return null;
    }

    /// <summary>
    /// Frame of the last scene search; -1 forces a search on the first call.
    /// </summary>
    static protected int prop_update_frame = -1;
}
