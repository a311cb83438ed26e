/*
 * Sets up scenes after SceneFetcher reports a finished load: build() subscribes onNewSceneLoaded,
 * which launches processSetup. Over several frames processSetup destroys DestroyAtStart objects,
 * refreshes the prop list, calls setupOnce on listed scenes not yet set up, fires onNewData then
 * onNewDataComplete, raises a language change, resets props of just those scenes and destroys
 * DestroyAfterLoading objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class SceneStartuper {

	/// <summary>
	/// Given to both ActionGroup constructors when the static fields initialize, so changing it
	/// afterwards does not affect them.
	/// </summary>
	protected static int actionGroupSize = 2000;
	public static ActionGroup onNewData = new ActionGroup(actionGroupSize);
	public static ActionGroup onNewDataComplete = new ActionGroup(actionGroupSize);
	
	/// <summary>
	/// Each call adds another subscription, so calling it twice runs processSetup twice per load.
	/// </summary>
	public static void build() {
		SceneFetcher.get().onLoadingComplete += onNewSceneLoaded;
	}
	
	protected static void onNewSceneLoaded() {
		Log.loading("SceneStartuper | onNewSceneLoaded() | new scene(s) loaded | starting setup process");

		CoroutineManager.launch( processSetup() );
	}

	protected static System.Collections.IEnumerator processSetup() {

		// kill objects marked as
		destroyFlaggedAsDestroy("DestroyAtStart");
		yield return null;

		PropBase.fetchPropsList();
		yield return null;

		List<HomoScene> scenes = SceneFetcher.getScenes();

		List<HomoScene> newlyLoadedScenes = new List<HomoScene>();

		for(int a = 0; a<scenes.Count; a++) {
			if(!scenes[a].isSetup()) {
				scenes[a].setupOnce();
				newlyLoadedScenes.Add( scenes[a] );
			}
		}

		yield return null;

		onNewData.Invoke();
		yield return null;

		yield return null;
		onNewDataComplete.Invoke();

		Log.loading( "<color=green>all objects are ready</color>" );
		yield return null;

		Log.loading( "calling event for language change" );
		LocalizationManager.manager.eventLanguageChange();
		yield return null;

		Log.loading( "setPropsToDefaultState !" );
		// on prévient les props qu'ils doivent se désactiver dans leur nouveau contexte
		for(int a = 0; a<newlyLoadedScenes.Count; a++) {
			newlyLoadedScenes[a].setPropsToDefaultState();
		}
		destroyFlaggedAsDestroy("DestroyAfterLoading");


		Log.loading("processSetup() now done" );

		Debug.Log("<color=gray>loading process/setup done</color>");
	}

	public static void destroyFlaggedAsDestroy( string tag ) {

		GameObject [] gos = GameObject.FindGameObjectsWithTag( tag );
		for( int a = 0; a<gos.Length; a++ ) {
			// warning detect !
			EngineObject [] eos = gos[a].GetComponentsInChildren<EngineObject>();
			if(eos.Length > 0) {
				Debug.LogWarning("<color=red>someone ("+eos[0].name+") marked as destroy at start has some EOs</color>, this should not happen");
				for(int b = 0; b<eos.Length; b++) {
					GameObject.Destroy( eos[b] );
				}
			}

			GameObject.Destroy( gos[a] );
		}
	}

	public static EngineObject[] getEngineObjects() {
		return GameObject.FindObjectsOfType<EngineObject>();
	}
	
}
