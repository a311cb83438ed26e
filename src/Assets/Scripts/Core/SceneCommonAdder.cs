using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneCommonAdder {

	public const string buildOpeningSceneName = "mainMenu";

	public static string[] commons = new string[] { "ui", "common", "debug" };
	public static string openingSceneName = string.Empty;

	/// <summary>
	/// Entry point. It clears DestroyAtStart objects and creates the core singletons, then loads
	/// the common scenes in a coroutine over the next frames.
	/// </summary>
	public static void build() {
		Log.loading("SceneCommonAdder, build()" );
		
		SceneStartuper.destroyFlaggedAsDestroy("DestroyAtStart");

		// init game time ( start )
		GameTime.get();
		GameMemory.get();
		MemoryWatcher.get();

		// need to call SceneFetcher constructor, careful when moving this class in another system
		SceneFetcher.get();

		CoroutineManager.launch( processAwakeLoading() );
	}

	static System.Collections.IEnumerator processAwakeLoading() {

		// Read before any common scene is added, so it holds the scene the game was started in.
		openingSceneName = SceneManager.GetActiveScene().name;

		yield return null;

		SceneFetcher.get().onLoadingComplete += onCommonAdded;

		yield return null;

		// load most common singletons
		SceneFetcher.get().loadScenes( commons );
		
		// done loading, meaning they have an awake function that is already setup, we don't .setup() them again
		
	}

	protected static void onCommonAdded() {

		// Unsubscribe first so this runs once. If any handler is still attached, this completion
		// would also reach another listener, so startup stops here.
		SceneFetcher.get().onLoadingComplete -= onCommonAdded;

		if (SceneFetcher.get().onLoadingComplete != null) {
			Debug.LogError("this should be empty at this point !");
			return;
		}

		if (!SceneManager.GetActiveScene().name.Contains( "splash" )) {
			UiLoading.get().show();
		}

		// tell next scenes to startup
		SceneStartuper.build();

		// tell scenes are loaded
		SceneFetcher.get().loadingCompleted();
		
	}

}
