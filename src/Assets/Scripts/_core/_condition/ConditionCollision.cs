/*
 * Complete when the bounds of any enabled logic collider overlap the bounds of any enabled prop
 * collider, checked through overlaps2D. With needColStart off, it is complete only when no such
 * pair overlaps. Disabled colliders are ignored on both sides.
 */
using UnityEngine;

public class ConditionCollision : Condition
{

    [Tooltip("Attendons-nous un contact ou aucun contact entre les Colliders ?")]
    [SerializeField]
    private bool needColStart = true;


    [SerializeField]
    private Collider2D[] logicColliders = new Collider2D[0];
    [SerializeField]
    private Collider2D[] propColliders = new Collider2D[0];

    public override float checkCondition()
    {

        bool conditionComplete = false;
        for ( int i = 0 ; i < logicColliders.Length ; i++ )
        {

            if( logicColliders[i].enabled == false ) continue;

            for ( int j = 0 ; j < propColliders.Length ; j++ )
            {

                if( propColliders[j].enabled == false ) continue;

                if( logicColliders[i].bounds.overlaps2D( propColliders[j].bounds ) )
                {
                    conditionComplete = true;
                    // break leaves only the inner loop; later logic colliders are still scanned
                    // but cannot clear the flag.
                    break;
                }
            }
        }

        // needColStart decides whether contact or its absence counts as met.
        if( needColStart )
        {
            if( conditionComplete ) return Condition.CONDITION_COMPLETE;
            return Condition.CONDITION_UNCOMPLETE;
        }

        if( conditionComplete ) return Condition.CONDITION_UNCOMPLETE;
        return Condition.CONDITION_COMPLETE;
    }

}
