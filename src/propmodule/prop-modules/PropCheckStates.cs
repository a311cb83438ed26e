/*
 * Counts how many PropStateCheck entries pass, turns the count into a fraction, and compares it to
 * thresholdValue using thresholdComparisonType.
 */
using UnityEngine;


public class PropCheckStates : PropModule
{
    public PropStateCheck[] states = new PropStateCheck[0];

    // --------------------------- threshold value for conditions state
    [Range(0f,1f)]
    public float thresholdValue = 1f;
    public MathTools.eComparisonType thresholdComparisonType = MathTools.eComparisonType.Equal;

    // ---------------------------

    public override string getSummary()
    {
        return ("Vérifie la state de plusieurs PropModules");
    }

    protected override bool check()
    {
        float pourcValidationCondition = 0f;

        for (int i = 0; i < this.states.Length; i++)
        {
            if (this.states[i].check() == true)
                pourcValidationCondition++;
        }

        // Example: 2 passing out of 3 gives about 0.667, so with the defaults 1 and Equal the
        // check passes only when every entry passes; an empty array leaves the fraction at 0.
        if (this.states.Length > 0)
            pourcValidationCondition /= this.states.Length;

        return(MathTools.comparisonCheck(pourcValidationCondition,this.thresholdComparisonType,this.thresholdValue));
    }
}
