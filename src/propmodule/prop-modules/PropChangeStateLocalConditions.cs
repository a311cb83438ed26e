/*
 * Chooses between a valid and an invalid state name from the combined score of the conditions
 * array, computed by Condition.checkConditions. The score is compared to thresholdValidation with
 * comparisonType. The chosen name is then queued on the PropBase found above this module in
 * engineSetupOnce, and an empty chosen name queues nothing.
 */
using UnityEngine;


public class PropChangeStateLocalConditions : PropModule
{
    [StateNamePicker(filterInByName = "state-", removeFromName = "state-",hierarchyRootSearchingOffset = -1, rootPrefixName = "prop-")]
    public string validStateName;

    [StateNamePicker(filterInByName = "state-", removeFromName = "state-",hierarchyRootSearchingOffset = -1, rootPrefixName = "prop-")]
    public string invalidStateName;

    /// <summary>
    /// Initialised to an empty array so the field is not null before the inspector fills it.
    /// </summary>
    public Condition[] conditions = new Condition[0];

    // ---------------------------
    private PropBase _propBase;

    [Range(0f, 1f)]
    public float thresholdValidation = 1f;
    public MathTools.eComparisonType comparisonType = MathTools.eComparisonType.Equal;

    public override string getSummary()
    {
        return ("Change le state du prop (local) basé sur un ensemble de Conditions");
    }

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        this._propBase = this.GetComponentInParent<PropBase>();
    }

    protected override void launch()
    {
        base.launch();

        string targetStateName = string.Empty;

        if (MathTools.comparisonCheck(Condition.checkConditions(this.conditions), this.comparisonType, this.thresholdValidation))
            targetStateName = this.validStateName;
        else
            targetStateName = this.invalidStateName;


        if (!string.IsNullOrEmpty(targetStateName))
            this._propBase.queueState(targetStateName);
    }
}
