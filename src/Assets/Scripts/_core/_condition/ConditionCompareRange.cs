/*
 * Compares an EngineRange's progress with a fixed target in 0..1. When rangeName is set,
 * engineSetupOnce replaces range1 with the range found by that name through
 * PropBase.getPropBaseComponent. A name therefore overrides the range assigned in the field. The
 * comparison scores 1 on pass.
 */
using UnityEngine;

public class ConditionCompareRange : Condition
{
    [ComponentNamePicker( typeof( EngineRange ) , true )]
    public string rangeName;
    public EngineRange range1;

    public MathTools.eComparisonType compareType;

    [Range( 0f , 1f)]
    public float target;



    /*
    --------------------------------------------------------------------------------
    OVERRIDE
    --------------------------------------------------------------------------------
    */

    #region  OVERRIDE

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        if( !string.IsNullOrEmpty( rangeName ) )
        {
            range1 = PropBase.getPropBaseComponent<EngineRange>( this , rangeName );
        }
    }


    public override float checkCondition()
    {
        if( MathTools.comparisonCheck( range1.getProgress() , compareType , target ) ) return CONDITION_COMPLETE; 
        return CONDITION_UNCOMPLETE;
    }

    #endregion

}
