/*
 * Base for touch conditions. On each engine tick it records whether fingers are down and caches
 * finger index 0. isTouching also requires that no InteractionLocker, on this object or its
 * parents, is locking. Its own checkCondition returns 1; subclasses replace it.
 */
using UnityEngine;

public abstract class ConditionTouchBase : Condition
{
    protected InputTouchBridge input;
    protected InputTouchFinger finger;
    protected bool touching;
    protected InteractionLocker _locker;



    public override void engineSetupComplete()
    {
        base.engineSetupComplete();

        // engineSetupComplete must run before updateEngine, which reads input.
        input = InputTouchBridge.get();

        //Verifier si z a des menus ouvert sur le parent ou spécifié
        _locker = GetComponent<InteractionLocker>();
        if (_locker == null) _locker = GetComponentInParent<InteractionLocker>();
    }

    #region  OVERIDE

    protected override void updateEngine()
    {
        base.updateEngine();


        touching = input.hasFingers();
        finger = null;
        // Only finger index 0 is considered, even with several fingers down.
        if( touching ) finger = input.getFingerByIndex( 0 );

    }

    #endregion


    #region  GETTERS

    public override float checkCondition()
    {
        return CONDITION_COMPLETE;
    }

    public bool isTouching( )
    {
        if( !touching ) return false;
        if (isLockedByMenus() ) return false;
        if( finger == null ) return false;

        return true;
    }

    public bool isLockedByMenus()
    {
        return InteractionLocker.isSomethingLocking(_locker);
    }

    #endregion
}
