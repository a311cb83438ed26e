/*
 * Abstract condition that returns a score, where 0 is unmet and 1 is met. checkConditions averages
 * several, so two of four met gives 0.5 and an empty array gives 0.
 */
using UnityEngine;

public abstract class Condition : EngineObject
{
    public const float CONDITION_UNCOMPLETE = 0;
    public const float CONDITION_COMPLETE = 1;

    public abstract float checkCondition();

    public static float checkConditions( Condition[] conditions )
    {
        float rslt = 0;

        for ( int i = 0 ; i < conditions.Length ; i++ )
        {
            rslt += conditions[i].checkCondition();
        }

        if( conditions.Length > 0 )
        {
            rslt /= conditions.Length;
        }

        return rslt;
    }

    public virtual string debug()
    {
        return checkCondition().ToString();
    }
}
