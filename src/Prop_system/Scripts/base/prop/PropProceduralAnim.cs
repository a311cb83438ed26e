/*
 * Runs one coroutine per target prop so subclasses can animate each target procedurally, and
 * reports the module finished once every target's animation has ended. _animTargets is kept
 * index-aligned with the inherited targets list. Launch and each target addition rebuild it
 * through setupNewTargets, which stops running coroutines, resets each entry and restarts them via
 * startAnimatingTarget. Subclasses override proceduralInstructions and finish each run with
 * Target.End or setupEndCoroutine, so that check and isPlaying see the right state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PropProceduralAnim : PropModuleTarget {

    [SerializeField]
    protected InteractorBase interactorPlayer;
    [SerializeField]
    protected bool loop;


    protected bool _moving;
    protected bool _actionPaused;

    [SerializeField]
    List<Target> _animTargets = new List<Target>();
    [System.Serializable]
    public class Target
    {
        public Transform tr;
        public Coroutine coroutine;
        public bool isAnimDone;

        public Target( Transform tr)
        {
            this.tr = tr;
            this.isAnimDone = false;
        }
        public void reset( Transform tr = null)
        {
            if( tr != null)
            {
                this.tr = tr;
            }
            this.isAnimDone = false;

            if (coroutine != null)
            {
                Debug.LogError(Time.time + " coroutine should be null here " + tr.name);
            }
            isAnimDone = false;
            coroutine = null;
        }

        /// <summary>
        /// Called by an animation when it finishes: it snaps the transform to its final position
        /// and clears the coroutine, so check can count the entry as done and startAnimatingTarget
        /// may start it again.
        /// </summary>
        public void End( Vector3 position)
        {
            this.tr.position = position;
            this.isAnimDone = true;
            this.coroutine = null;
        }
    }
    [SerializeField]
    protected float animSpeed = 1f;

    public override void setup()
    {
        base.setup();
        _actionPaused = false;

    }
    protected override void launch()
    {
        base.launch();
        if ( targets.Count > 0) {
            setupNewTargets();
        }
    }

    /// <summary>
    /// With loop set the module never completes; otherwise it completes only when all entries are
    /// done, which includes the case of an empty list.
    /// </summary>
    protected override bool check()
    {
        if (loop)
            return false;

        for (int i = 0; i < _animTargets.Count; i++)
        {
            if ( !_animTargets[i].isAnimDone) {
                return false;
            }
        }
        return true;
    }


    protected void setupNewTargets( ) {
        
        for( int i = 0; i < targets.Count; i++)
        {
            // Entries are only appended here, so entry i matches targets[i] for every i below
            // targets.Count.
            if( _animTargets.Count <= i)
            {
                _animTargets.Add( new Target( targets[ i].transform));
            }
            // A running coroutine must be stopped before reset, since startAnimatingTarget only
            // starts entries whose coroutine is null.
            if( _animTargets[i].coroutine != null)
            {
                StopCoroutine( _animTargets[i].coroutine);
                _animTargets[i].coroutine = null;
            }
            _animTargets[i].reset( targets[ i].transform);
        }
        startAnimatingTarget( );
    }
    protected override void onTargetAdded(PropBase newTarget)
    {
        base.onTargetAdded(newTarget);
        setupNewTargets();
    }
    protected override void onTargetRemoved(PropBase oldTarget)
    {
        base.onTargetRemoved(oldTarget);
        Target target = _animTargets.Find( x => x.tr == oldTarget.transform);
        if( target != null && target.coroutine != null) StopCoroutine( target.coroutine);
        _animTargets.Remove( target);
    }

    protected void startAnimatingTarget()
    {
        if (_animTargets.Count == 0)
            return;

        // Skips entries that are already running, so calling this again only restarts entries that
        // have finished.
        for( int i = 0; i < _animTargets.Count; i++)
        {
            if( _animTargets[i].coroutine == null)
            {
                _animTargets[i].coroutine = StartCoroutine(proceduralInstructions(_animTargets[ i]));
            }
        }
    }


    /// <summary>
    /// Clears the coroutine without marking the entry done; with loop set, every idle entry is
    /// restarted at once.
    /// </summary>
    protected void setupEndCoroutine(Target target)
    {
        target.coroutine = null;
        if (loop)
            startAnimatingTarget();
    }

    /// <summary>
    /// The default body waits one frame and ends without calling End, so the entry is never marked
    /// done.
    /// </summary>
    protected virtual IEnumerator proceduralInstructions( Target target) {

        yield return null;
    }

	public void Pause()
	{
		if (!_actionPaused) {
			_actionPaused = true;
		}
	}
	public void Resume()
	{
		if (_actionPaused) {
			_actionPaused = false;
		}
	}

    /// <summary>
    /// True while any entry still holds a coroutine; entries finished through End or
    /// setupEndCoroutine count as stopped.
    /// </summary>
    public bool isPlaying() {

        for( int i = 0; i < _animTargets.Count; i++) {

            if( _animTargets[i].coroutine != null) {
                return true;
            }
        }

        return false;
    }

    public override string toString() {
        info = base.toString();
        info += "\nmoving ? " + _moving;
        info += "\npaused ? " + _actionPaused;
        if( interactorPlayer != null) info += "\ninteractor ? " + interactorPlayer.isTouching();
        info += "\ntargets (" + targets.Count + ")";
        for( int i = 0; i < targets.Count; i++)
        {
            info += "\n  " + targets[i].name;
        }
      
        return info;
    }
}
