/*
 * Base for a step that waits for a check to pass. setup moves it from STOP to IDLE, launch to
 * CHECK, and end to DONE. launch starts a coroutine that polls solveChecking once per frame and
 * calls end when it returns true. Meanwhile updateEngine calls updateChecking on each engine tick
 * while in CHECK. Subclasses override solveChecking for the test and updateChecking for per-tick
 * work; stop and end both kill the coroutine.
 */
using UnityEngine;
using System.Collections;

public class CheckingObject : EngineObject
{

    /// <summary>
    /// Order matters: asStarted counts only CHECK and DONE as started, so IDLE and STOP can still
    /// be launched.
    /// </summary>
    public enum CheckingStates
    {
        IDLE,
        STOP,
        CHECK,
        DONE
    }



    /// <summary>
    /// Starts in STOP; setup must run before the object reads as idle.
    /// </summary>
    protected CheckingStates _state = CheckingStates.STOP;

    private Coroutine coProcessCheck;

    /*
    --------------------------------------------------------------------------------
    TOOLS
    --------------------------------------------------------------------------------
    */

    #region  TOOLS

    public virtual void setup()
    {
        _state = CheckingStates.IDLE;
    }


    public virtual void reset()
    {
        setup();
        launch();
    }


    public virtual void stop()
    {

        _state = CheckingStates.STOP;

        killChecking();
    }


    public virtual void launch()
    {
        // Ignored while checking or done; setup or reset is needed to run it again.
        if( asStarted() ) return;

        _state = CheckingStates.CHECK;


        // The coroutine body runs at once up to its first yield, so a check that already passes
        // calls end before StartCoroutine returns.
        coProcessCheck = StartCoroutine( processCheck() );

    }


    protected virtual bool solveChecking()
    {
        // The default test passes immediately, ending the step on launch.
        return true;
    }

    #endregion


    /*
    --------------------------------------------------------------------------------
    OVERRIDE
    --------------------------------------------------------------------------------
    */

    #region  OVERRIDE

    private IEnumerator processCheck()
    {
        while( solveChecking() == false ) yield return null;

        end();
    }

    protected void killChecking( )
    {
        if( coProcessCheck != null ) StopCoroutine( coProcessCheck );
        // Clearing the handle lets killChecking run repeatedly without effect.
        coProcessCheck = null;
    }

    protected override void updateEngine()
    {
        base.updateEngine();

        if( isChecking() == false ) return;

        updateChecking();

    }

    protected virtual void updateChecking() { }

    #endregion


    /*
    --------------------------------------------------------------------------------
    EVENTS
    --------------------------------------------------------------------------------
    */

    #region  EVENTS

    public virtual void end()
    {
        killChecking();

        _state = CheckingStates.DONE;
    }

    #endregion


    /*
    --------------------------------------------------------------------------------
    GETTERS
    --------------------------------------------------------------------------------
    */

    #region  GETTERS


    public virtual bool isDone()
    {

        if( _state != CheckingStates.DONE ) return false;
        return true;
    }

    public bool asStarted()
    {
        return _state > CheckingStates.STOP;
    }

    public bool isChecking()
    {

        if( _state != CheckingStates.CHECK ) return false;
        return true;
    }


    #endregion


    public override string toString()
    {
        base.toString();
        // base.toString fills info; this appends the name and state.
        info += "\n" + name + " " + _state.ToString();
        if( isDone() ) info += " (done)";
        else if( isChecking() ) info += " (checking)";

        return info;
    }


}
