/*
 * Queues a state by name on the PropBase found above this module in the hierarchy, and in the
 * editor checks that the name matches exactly one state of that prop. The prop is cached in setup
 * and used in launch, and solveNext is overridden with an empty body.
 */
using UnityEngine;

public class PropChangeStateLocal : PropModule
{
    [StateNamePicker(filterInByName = "state-", removeFromName = "state-", hierarchyRootSearchingOffset = -1,rootPrefixName = "prop-")]
    public string stateName = string.Empty;

    protected PropBase prop;

    public override string getSummary()
    {
        return ("change la state du prop où est attaché ce propmodule");
    }

    public override void setup()
    {
        base.setup();

        this.prop = this.gameObject.GetComponentInParent<PropBase>();

        if (this.prop == null)
            Debug.Log(this.name + " , no prop base in parent ?",this.gameObject);
    }

    protected override void launch()
    {
        base.launch();

        // A disabled component still runs base.launch but returns before queuing anything.
        if (this.enabled == false)
            return;

        if (this.stateName.Length == 0)
        {
            Debug.LogError("PropChangeStateLocal | stateName.Length <= 0, la state local doit etre définie sur la state : " + this.name, this.gameObject);
            return;
        }

        if (this.prop != null)
        {
            this.prop.queueState(this.stateName, true);
        }
    }

    /// <summary>
    /// Empty on purpose of the override: the base continuation never runs for this module.
    /// </summary>
    protected override void solveNext()
    { }

    private void OnValidate()
    {
        // The name check runs only in edit mode.
        if (Application.isPlaying)
            return;

        // ok let's first try to fetch for any eventual prop
        PropBase prop = PropBase.fetchPropBaseInParent(this.transform);


        // A MachinePropCopy with a propRef takes precedence over the prop found through the parent
        // chain.
        MachinePropCopy copy = this.GetComponentInParent<MachinePropCopy>();

        if (copy != null && copy.propRef != null)
        {
            prop = copy.propRef;
        }

        if (prop == null)
            return;

        if (!string.IsNullOrEmpty(this.stateName))
        {
            int resultSearch = prop.countStatesOfName(this.stateName);

            if (resultSearch <= 0)
                Debug.LogError(prop.name + " has no state with name " + this.stateName,this.gameObject);
            else if (resultSearch > 1)
                Debug.LogError(prop.name + " has multiple state with name " + this.stateName, this.gameObject);

        }
    }
}
