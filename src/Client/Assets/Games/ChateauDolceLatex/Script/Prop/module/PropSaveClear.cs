/*
 * Clears the saved progression when the module launches, passing false to the save manager.
 */
using UnityEngine;

public class PropSaveClear: PropModule {
	
	protected override void launch(){
		base.launch();
		SaveGameManager.ClearSave(false);
	}
	
	public override string getSummary(){
		return "clear la progression sauvegardé";
	}
}
