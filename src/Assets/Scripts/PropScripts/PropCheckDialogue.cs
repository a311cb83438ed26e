using UnityEngine;

/// <summary>
/// attend que le PropDialogue aie finit
/// </summary>
public class PropCheckDialogue : PropModule {

	///<summary>
	/// Named on PropCheckDialogue...
	/// </summary>
	[ComponentPicker]
	public PropDialogue propDialogue;

	/// <summary>
	/// based on a event or the state of an object, check if the prop should change state
	/// </summary>
	protected override bool check(){
		// Completes only once the dialogue reaches Done, which its own check sets after the bubble
		// reports "done".
		return (propDialogue.step == PropDialogue.steps.Done);
	}

	public override string getSummary(){
		return "wait for a PropDialogue to be done";
	}
}
