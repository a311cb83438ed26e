/*
 * Complete when the nearest PropBase up the hierarchy is currently in stateName. With
 * checkPreviousFallback, its previous state matching also counts. The prop is looked up once, so
 * it must exist before setup.
 */
using UnityEngine;

public class ConditionPropLocalState : Condition
{
    [StateNamePicker( filterInByName = "state-" , removeFromName = "state-" , hierarchyRootSearchingOffset = -1 , rootPrefixName = "prop-" )]
    public string stateName;
    public bool checkPreviousFallback;

    PropBase _propBase;

    public bool isInState = true;




    /*
    --------------------------------------------------------------------------------
    OVERRIDE
    --------------------------------------------------------------------------------
    */

    #region  OVERRIDE

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        // GetComponentInParent checks this object itself before its parents.
        _propBase = GetComponentInParent<PropBase>();

    }


    public override float checkCondition()
    {
        if( _propBase.hasCurrentState() && _propBase.isAtState( stateName ) ) return CONDITION_COMPLETE;
        if( checkPreviousFallback && _propBase.isPreviousState( stateName ) ) return CONDITION_COMPLETE;
        return CONDITION_UNCOMPLETE;
    }
    
    #endregion



}
