/*
 * Links CheckingObjectChained components on one GameObject in component order. setup finds the
 * next link and sets it up too, and end launches the next link. stop is passed down the chain, and
 * isDone holds only when this link and every later one are done.
 */
using UnityEngine;

public class CheckingObjectChained : CheckingObject
{
    private CheckingObjectChained _next;



    /*
    --------------------------------------------------------------------------------
    OVERRIDE
    --------------------------------------------------------------------------------
    */

    #region  OVERRIDE

    public override void setup()
    {
        base.setup();

        _next = solveNextModule();
        if( _next != null ) _next.setup();

    }


    public override void stop()
    {
        base.stop();
        if( _next != null ) _next.stop();
    }


    public override void end()
    {
        base.end();

        // The next link is launched only after this one has reached DONE.
        if( _next != null ) _next.launch();
    }


    public override bool isDone()
    {
        // The recursion through _next makes done cover the whole rest of the chain.
        if( _next != null ) return _next.isDone() && base.isDone();
        return base.isDone();
    }

    #endregion

    /*
    --------------------------------------------------------------------------------
    METHODS
    --------------------------------------------------------------------------------
    */

    #region  METHODS


    protected CheckingObjectChained solveNextModule()
    {
        CheckingObjectChained[] cops = GetComponents<CheckingObjectChained>();

        for ( int i = 0 ; i < cops.Length ; i++ )
        {
            // The next link is the component right after this one in GetComponents order; the last
            // one gets null.
            if( cops[i] == this && i < cops.Length - 1 ) return cops[i + 1];
        }

        return null;

    }


    #endregion
}
