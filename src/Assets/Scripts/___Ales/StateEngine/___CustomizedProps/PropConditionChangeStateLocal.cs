/*
 * Compares a Condition with threshold once on launch and queues stateTrue or stateFalse on the
 * parent prop. An empty state name leaves that branch without effect.
 */
using UnityEngine;

public class PropConditionChangeStateLocal : PropModule {

	[ComponentPicker]
	public Condition condition;
    [Range(0,1)]
    public float threshold;
    public MathTools.eComparisonType comparaisionType;

	[StateNamePicker(filterInByName = "state-" ,removeFromName = "state-", hierarchyRootSearchingOffset = -1, rootPrefixName="prop-")]
    public string stateTrue;
	[StateNamePicker(filterInByName = "state-" ,removeFromName = "state-", hierarchyRootSearchingOffset = -1, rootPrefixName="prop-")]
	public string stateFalse;

	protected override void launch(){
		base.launch();
		if( MathTools.comparisonCheck(condition.checkCondition(), comparaisionType, threshold ) ){
			if(!string.IsNullOrEmpty( stateTrue ))
            {
                propParent.queueState(stateTrue, false, 0);
            }
		}else{
			if(!string.IsNullOrEmpty( stateFalse ))
            {
                propParent.queueState(stateFalse, false, 0);
            }
		}
	}

    public override string getSummary()
	{
		return "Change le state du prop module local selon la condition";
	}
}
