/*
 * Chooses between a valid and an invalid state name from one Condition and queues it on the
 * PropBase found above this module. The prop is looked up once in engineSetupOnce, and the
 * condition result is compared with thresholdValidation using comparisonType.
 */
using UnityEngine;


public class PropChangeStateLocalCondition : PropModule
{
    [ComponentPicker()]
    public Condition condition;

    [StateNamePicker(filterInByName = "state-", removeFromName = "state-",hierarchyRootSearchingOffset = -1, rootPrefixName = "prop-" )]
    public string validStateName;

    [StateNamePicker(filterInByName = "state-", removeFromName = "state-",hierarchyRootSearchingOffset = -1, rootPrefixName = "prop-")]
    public string invalidStateName;

    private PropBase _propBase;

    /// <summary>
    /// With the defaults 1 and Equal, only a result of exactly 1 picks validStateName.
    /// </summary>
    [Range(0f, 1f)]
    public float thresholdValidation = 1f;
    public MathTools.eComparisonType comparisonType = MathTools.eComparisonType.Equal;

    public override string getSummary()
    {
        return ("Change le state du prop (local) basé sur une Condition");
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

        if (MathTools.comparisonCheck(this.condition.checkCondition(), this.comparisonType, this.thresholdValidation))
            targetStateName = this.validStateName;
        else
            targetStateName = this.invalidStateName;

        // A blank chosen name leaves the prop's state unchanged, so only one outcome needs a
        // state.
        if (!string.IsNullOrEmpty(targetStateName))
            this._propBase.queueState(targetStateName);
    }
}
