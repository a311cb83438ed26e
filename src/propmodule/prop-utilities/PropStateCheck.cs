/*
 * Serializable entry that tests whether a named prop is, or is not, in a state, caching the prop
 * lookup in _prop; PropCheckStates counts these results.
 */
using System;
using UnityEngine;

/// <summary>
/// contient PropStatePicker, mais ajoute un champ pour check l'activation/désactivation d'une state
/// </summary>

[Serializable]
public class PropStateCheck : PropStatePicker
{
    public bool checkIsInState = true;
    public bool checkPreviousState = true;


    public bool check()
    {
        if (this._prop == null)
        {
            this._prop = PropBase.getPropByName(this.propName);
        }

        if (this._prop == null)
        {
            // A missing prop makes the entry fail rather than throw.
            Debug.LogWarning("~PropCheckState~ no prop here (for prop name : " + this.propName + ")");
            return(false);
        }

        bool valid = false;

        if (this._prop.hasCurrentState() == true)
        {
            valid = (this._prop.isAtState(this.stateName) == this.checkIsInState);
        }
        else
        {
            // With no current state, only a match on the previous state passes, and only when
            // checkPreviousState is set.
            if (this.checkPreviousState == true)
                valid = this._prop.isPreviousState(this.stateName);
        }

        return (valid);
    }
}
