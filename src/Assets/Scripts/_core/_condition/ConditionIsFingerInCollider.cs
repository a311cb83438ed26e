/*
 * Complete while the first tracked finger, accepted by isTouching, lies inside checkCollider at
 * its world position.
 */
using UnityEngine;

public class ConditionIsFingerInCollider : ConditionTouchBase
{

    [ComponentNamePicker(typeof(Collider2D), true)]
    public string colliderName;

    public Collider2D checkCollider;


    public override void engineSetupComplete()
    {
        base.engineSetupComplete();

        // The name lookup runs only when no collider was assigned directly.
        if( !string.IsNullOrEmpty( colliderName ) && checkCollider == null )
        {
            checkCollider = PropBase.getPropBaseComponent<Collider2D>( this , colliderName );
        }
    }

    public override float checkCondition()
    {
        if( !isTouching() ) return CONDITION_UNCOMPLETE;

        return checkCollider.OverlapPoint( finger.worldPosition2) ? CONDITION_COMPLETE : CONDITION_UNCOMPLETE;
    }

}
