using UnityEngine;

public class PropStopDialogue : PropModule {

	public PropDialogue target;

	protected override void launch(){
		base.launch();
		// Only a bubble that is appearing or showing text is closed; other steps, one already
		// disappearing among them, are left untouched.
		if(target.step == PropDialogue.steps.BullAppear || target.step == PropDialogue.steps.Text)
        {
            target.step = PropDialogue.steps.BulleDisapear;
            target.propDialogueInstance.queueState("close",false,0);
		}			
	}

	public override string getSummary(){
		return "close a dialogue box";
	}
}
