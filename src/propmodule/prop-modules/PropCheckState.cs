/*
 * Reports through check whether a named prop is, or is not, in a given state, falling back to the
 * prop's previous state when it has no current one. References are resolved by fetchRefs at
 * engineSetupComplete and again on each launch, so a prop missing at setup can still be found
 * later.
 */
using UnityEngine;

public class PropCheckState : PropModule
{
    [Header("Le 'state' doit-il être actif ?")]
    public bool checkIsInState = true;

    [Header("Si 'current state' vide, check previous ?")]
    public bool checkPreviousState = true;

    [PropNamePicker(filterInByName = "prop-", removeFromName = "prop-")]
    public string propName;

    private PropBase propTarget;

    [PropStateNamePicker(filterInByName = "state-", removeFromName = "state-", propVarName = "propName")]
    public string stateName;

    private PropState stateTarget;

    public override string getSummary()
    {
        return ("Test/attend qu'un PropModule se trouve (ou non) dans un State précis");
    }

    protected void fetchRefs()
    {
        // The prop is cached once found, but the state is looked up again on every call.
        if (this.propTarget == null)
        {
            this.propTarget = PropBase.getPropByName(this.propName);
        }

        if (this.propTarget == null) return;

        this.stateTarget = this.propTarget.getStateByName(this.stateName);

        if (this.stateTarget == null)
        {
            Debug.LogError("Wrong state target on <b>" + this.gameObject.name + "</b>", this.gameObject);
        }
    }

    public override void engineSetupComplete()
    {
        base.engineSetupComplete();

        this.fetchRefs();
    }

    protected override void launch()
    {
        base.launch();

        this.fetchRefs();

        if (this.propTarget == null)
        {
            Debug.LogError("~PropCheckState~ not prop target ref on " + this.name + " for name : " + this.propName, this);
        }
    }

    protected override bool check()
    {
        bool valid = false;

        // A missing prop makes check return false whatever checkIsInState says.
        if (this.propTarget == null) return (valid);

        if (this.propTarget.hasCurrentState() == true)
        {
            valid = (this.propTarget.isAtState(this.stateTarget) == this.checkIsInState);
        }
        else
        {
            // With no current state, checkIsInState is ignored: only a match with the previous
            // state counts, and with checkPreviousState off the result is false.
            if (this.checkPreviousState == true)
                valid = this.propTarget.isPreviousState(this.stateTarget);
        }

        return (valid);
    }
}
