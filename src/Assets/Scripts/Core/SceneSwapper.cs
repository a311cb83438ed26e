/*
 * Wraps single-scene loads and removals by path: each runs in a coroutine launched by
 * CoroutineManager, with the caller's callback handed to the coroutine handle's setup. The
 * coroutines wait one frame, call SceneFetcher, then call SceneFetcher.cleanMemory right away.
 */
using UnityEngine;
using System.Collections;

public class SceneSwapper {
	
	/// <summary>
	/// Stores the timeline step for the path in SceneTimeline.timelineStep before loading;
	/// swapSceneNoTimeline leaves it unchanged.
	/// </summary>
	public static void swapSceneTimeline( string nextScenePath, System.Action callback = null ) {

		SceneTimeline.timelineStep = SceneTimeline.getSceneTimelineStep( nextScenePath );

		startupSwapProcess( nextScenePath, callback );
	}

	public static void swapSceneNoTimeline( string nextScenePath, System.Action callback = null ) {

		startupSwapProcess( nextScenePath, callback );
	}

	protected static void startupSwapProcess( string nextScenePath, System.Action callback = null ) {

		// lance le chargement du prochain niveau
		CoroutineManager.launch( processAddScene( nextScenePath ) ).setup( callback );
	}

	public static void removeScene( string scenePath, System.Action callback = null ) {

		Debug.LogWarning("asking to remove a single scene : "+scenePath+" (obselete behavior)");

		CoroutineManager.launch( processRemoveScene( scenePath ) ).setup( callback );
	}

	static IEnumerator processRemoveScene( string path ) {
		SceneFetcher sf = SceneFetcher.get();

		// wait frame so eventual pauser is done
		yield return null;

		// remove prev
		sf.removeScenes( new string[] { path } );

		SceneFetcher.cleanMemory();
	}

	static IEnumerator processAddScene( string path ) {
		SceneFetcher sf = SceneFetcher.get();

		// wait frame so eventual pauser is done
		yield return null;

		// loadScenes only launches its own coroutine, so cleanMemory here runs while the scene is
		// still loading rather than after it.
		sf.loadScenes( new string[] {path} );

		SceneFetcher.cleanMemory();

		yield return null;
	}

	protected static void checkForLoadingLogicError() {
		
		Debug.Log("check for issue in engine for loading followup scene");
		Debug.Log("=== listing EOs");
		EngineObject[] engines = GameObject.FindObjectsOfType<EngineObject>();
		for(int a = 0; a<engines.Length; a++) {
			Debug.Log("  -> "+engines[a].GetType()+" on gameObject "+engines[a].name, engines[a].gameObject);
			Debug.Log("       path : "+ToolsObject.getObjectPath( engines[a].transform ));
		}
	}
}
