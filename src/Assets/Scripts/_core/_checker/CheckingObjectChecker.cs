/*
 * Runs the CheckingObject components of its active direct children one after another.
 * engineSetupOnce collects them in hierarchy order, and setup resets each. launch starts the
 * first, and on each engine tick updateChecking launches the next once the current one isDone.
 * When the index passes the last step, solveChecking returns true, the base coroutine calls end,
 * and with loopSteps the sequence resets and runs again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckingObjectChecker : CheckingObject
{

    public bool loopSteps;

    private CheckingObject[] _steps;

    private int _stepIdx;



    /*
    --------------------------------------------------------------------------------
    METHODS
    --------------------------------------------------------------------------------
    */

    #region  METHODS


    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        List<CheckingObject> steps =  new List<CheckingObject>();
        foreach ( Transform tr in transform )
        {
            // Inactive children are skipped at collection time; activating them later does not add
            // them.
            if( tr.gameObject.activeSelf == false ) continue;

            CheckingObject co = tr.GetComponent<CheckingObject>();
            if( co != null ) steps.Add( co );
        }
        _steps = steps.ToArray();
    }


    public override void setup()
    {
        base.setup();

        for ( int i = 0 ; i < _steps.Length; i++ )
        {
            _steps[i].setup();
        }

        // -1 means no step has started; launchNext advances before launching.
        _stepIdx = -1;
    }


    public override void launch()
    {
        base.launch();

        // The index is reset here too, so a launch without a prior setup still starts at the first
        // step.
        _stepIdx = -1;
        launchNext();
    }

    protected override bool solveChecking()
    {
        return _stepIdx >= _steps.Length;
    }


    protected override void updateChecking()
    {
        base.updateChecking();

        if( _stepIdx >= _steps.Length ) return;

        // With 3 steps, once step 2 is done the index becomes 3, and solveChecking passes on the
        // coroutine's next poll.
        if( _steps[_stepIdx].isDone() ) launchNext();
    }



    protected virtual void launchNext()
    {
        _stepIdx += 1;

        if( _stepIdx >= _steps.Length ) return;
            _steps[_stepIdx].launch();
    }


    public override void end()
    {
        base.end();

        // reset runs setup and then launch, so every step is set up again before the first
        // relaunches.
        if( loopSteps )
            reset();
    }


    public CheckingObject getCurrentStep()
    {
        // Valid only while a step is running, that is with the index within 0..count-1.
        return _steps[_stepIdx];
    }

    public int  getStepIndex()
    {
        return _stepIdx;
    }

    #endregion

    public int  getTotalSteps()
    {
        // -1 signals that steps have not been collected yet.
        if( _steps == null ) return -1;
        return _steps.Length;
    }

    /*
    --------------------------------------------------------------------------------
    GETTERS
    --------------------------------------------------------------------------------
    */

    #region  GETTERS


    public override string toString()
    {
        base.toString();

        info += "\n[CHECKER] " + _state.ToString();
        if( _steps != null )
        {
            for ( int i = 0 ; i < _steps.Length ; i++ )
            {
                info += "\n-> " + i + " , " + _steps[i].isDone() + " | step '" + _steps[i].name;
            }
        }

        return info;
    }

    #endregion
}
