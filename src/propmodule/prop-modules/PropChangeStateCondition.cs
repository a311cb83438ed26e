/*
 * Two modules that pick between a valid and an invalid state name from condition results and queue
 * the chosen one on a prop. PropChangeStateCondition evaluates one Condition and resolves its prop
 * in setup. PropChangeStateConditions evaluates an array through Condition.checkConditions and
 * resolves its prop once in engineSetupOnce. In both, an empty propName falls back to the prop
 * above this module, and the result is compared to thresholdValidation using comparisonType.
 */
using UnityEngine;


public class PropChangeStateCondition : PropModule
{
    [ComponentPicker()]
    public Condition condition;

    [PropNamePicker(filterInByName = "prop-",removeFromName = "prop-")]
    public string propName;

    [PropStateNamePicker(filterInByName = "state-",propVarName = "propName",removeFromName = "state-")]
    public string validStateName;

    [PropStateNamePicker(filterInByName = "state-", propVarName = "propName",removeFromName = "state-")]
    public string invalidStateName;

    /// <summary>
    /// Resolved in setup: propParent when propName is empty, otherwise the prop looked up by name.
    /// </summary>
    public PropBase _propBase;

    /// <summary>
    /// The condition result is compared against this value with comparisonType; with the defaults 1
    /// and Equal, the valid state is chosen only when the result equals 1.
    /// </summary>
    [Range(0f,1f)]
    public float thresholdValidation = 1f;
    public MathTools.eComparisonType comparisonType = MathTools.eComparisonType.Equal;

    public override string getSummary()
    {
        return("Change le state d'un prop basé sur une Condition");
    }

    public override void setup()
    {
        base.setup();

        if (string.IsNullOrEmpty(this.propName))
            this._propBase = this.propParent;
        else
            this._propBase = PropBase.getPropByName(this.propName);
    }

    protected override void launch()
    {
        base.launch();

        string targetStateName = string.Empty;

        if (MathTools.comparisonCheck(this.condition.checkCondition(),this.comparisonType,this.thresholdValidation))
            targetStateName = this.validStateName;
        else
            targetStateName = this.invalidStateName;

        // An empty chosen name queues nothing, so leaving one of the two names blank makes that
        // outcome leave the prop unchanged.
        if (!string.IsNullOrEmpty(targetStateName))
            this._propBase.queueState(targetStateName);
    }
}

public class PropChangeStateConditions : PropModule
{
    [PropNamePicker(filterInByName = "prop-", removeFromName = "prop-")]
    public string propName;

    [PropStateNamePicker(filterInByName = "state-", propVarName = "propName", removeFromName = "state-")]
    public string validStateName;

    [PropStateNamePicker(filterInByName = "state-", propVarName = "propName",removeFromName = "state-")]
    public string invalidStateName;

    public Condition[] conditions = new Condition[0];

    // ---------------------------
    private PropBase _propBase;

    [Range(0f, 1f)]
    public float thresholdValidation = 1f;
    public MathTools.eComparisonType comparisonType = MathTools.eComparisonType.Equal;

    public override string getSummary()
    {
        return ("Change le state d'un prop basé sur un ensemble de Conditions");
    }

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        // Unlike the single-condition class, the fallback here searches the hierarchy with
        // GetComponentInParent rather than using propParent.
        this._propBase = string.IsNullOrEmpty(this.propName) ? this.GetComponentInParent<PropBase>() : PropBase.getPropByName(this.propName);
    }

    protected override void launch()
    {
        base.launch();

        string targetStateName = string.Empty;

        if (MathTools.comparisonCheck(Condition.checkConditions(this.conditions),this.comparisonType,this.thresholdValidation))
            targetStateName = this.validStateName;
        else
            targetStateName = this.invalidStateName;


        if (!string.IsNullOrEmpty(targetStateName))
            this._propBase.queueState(targetStateName);
    }
}
