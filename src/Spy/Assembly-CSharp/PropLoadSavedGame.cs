/*
 * Restores a saved game by loading the save data and optionally clearing it. It then reads the
 * last timeline step and asks the timeline which scenes are missing for that step, given the
 * chapter scene names. Finally it sets that step as current and hands the missing names to the
 * scene fetcher to load.
 */
using UnityEngine;

public class PropLoadSavedGame : PropModule {

	public bool clearSave;


	public override string getSummary(){
		return "Load the last level saved";
	}

	protected override void launch(){
		base.launch();
		SaveGameManager.Load();
        if(clearSave){
            SaveGameManager.ClearSave(false);
        }
        int savedTimelineStep = SaveGameManager.lastTimelineStep;
		Debug.Log("PropLoadSavedGame : calling step "+savedTimelineStep);
		
		// These checks only log; the method goes on with the same step either way.
		if(!SceneTimeline.isValidStep(savedTimelineStep)){
			Debug.LogError("step "+savedTimelineStep+" is not a valid timeline step");}
		var scNames = SceneFetcher.getChapterScenesNames();
		if(scNames == null) Debug.LogError("scNames is null and should not be");
		if(scNames.Length <= 0) Debug.LogWarning("LoadSavedGame, chapterScenesNames[] length given to missingSceneStep check is == 0");

		var missing = SceneTimeline.timeline.getMissingSceneStep(savedTimelineStep, scNames);
		if(missing == null) Debug.LogError("SceneTimeline.timeline.getMissingSceneStep returned a null array<string> at step index : " + savedTimelineStep);

		// The current step is set before loadScenes is called.
		SceneTimeline.timelineStep = savedTimelineStep;
		Log.loading("LoadSavedGame missing scene step at index : " + savedTimelineStep + " (" + missing.Length + ") :");
		for(int i = 0; i < missing.Length; i++){
			Log.loading("    " + missing[i]);
		}
		SceneFetcher.get ().loadScenes (missing);
	}
}
