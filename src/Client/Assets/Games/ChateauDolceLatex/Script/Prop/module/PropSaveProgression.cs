/*
 * Saves progression at launch, either through saveNextState or through Save for the current step,
 * as the chosen mode says.
 */
using UnityEngine;

public class PropSaveProgression : PropModule {

	public enum savemode{
		NextStep
		,CurrentStep
	}
	public savemode saveMode;
	
	protected override void launch()
	{
		base.launch();
		switch (saveMode)
		{
		case savemode.NextStep:
			SaveGameManager.saveNextState();
			break;
		case savemode.CurrentStep:
			SaveGameManager.Save();
			break;
		// Only a value outside the two declared modes, such as a cast integer, lands here.
		default:
			Debug.LogError("Not Implemented", gameObject);
			break;
		}
	}

	public override string getSummary()
	{
		return "Save the progression";
	}
}
