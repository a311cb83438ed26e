/*
 * Chooses at launch between queuing a local state and letting the timeline continue. The choice
 * depends on whether continuing the save would start a new game.
 */
using UnityEngine;

public class PropSaveCheckProgression: PropModule {
	
	[StateNamePicker(filterInByName="state-",removeFromName="state-",hierarchyRootSearchingOffset=-1,rootPrefixName="prop-")]
	public string localState= string.Empty;
	public bool localOnNewGame;
	
	protected bool startedLocal;
	
	protected override void launch(){
		base.launch();
		startedLocal = false;
		// Queues the local state when the new-game status equals localOnNewGame; with false, an
		// existing save to continue triggers it.
		if(localOnNewGame == SaveGameManager.continueWillStartNewGame()){
			startedLocal = true;
		}
		
		if(startedLocal){
			propStateOwner.prop.queueState(localState,false,0);
		}
	}
	
	public override string getSummary(){
		return "check differents critères sur la sauvegarde et lance une state local en fonction plutot que continuer";
	}
	
	/// <summary>
	/// Blocks passing on after the local state was queued, since that state takes over.
	/// </summary>
	protected override bool check(){
		if(startedLocal){
			return false;
		}
		return true;
	}
}
