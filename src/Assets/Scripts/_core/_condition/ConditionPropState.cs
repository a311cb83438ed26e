/*
 * Same state test as ConditionPropLocalState, but the prop is found by propName through
 * PropBase.getPropByName rather than from the hierarchy. The lookup runs once in engineSetupOnce,
 * so checks need setup to have run first.
 */
using UnityEngine;

public class ConditionPropState : Condition
{
    [PropNamePicker( filterInByName = "prop-" , removeFromName = "prop-" )]
    public string propName;
    [PropStateNamePicker( filterInByName = "state-" , propVarName = "propName" , removeFromName = "state-" )]
    public string stateName;
    public bool checkPreviousFallback;

    PropBase _propBase;

    public bool isInState = true;



 

    public override float checkCondition()
    {
        if( _propBase.hasCurrentState() && _propBase.isAtState( stateName ) ) return CONDITION_COMPLETE;
        if( checkPreviousFallback && _propBase.isPreviousState( stateName ) ) return CONDITION_COMPLETE;
        return CONDITION_UNCOMPLETE;
    }





    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        _propBase = PropBase.getPropByName( propName );
    }
}
