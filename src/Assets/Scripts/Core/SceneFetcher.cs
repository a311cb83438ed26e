/*
 * Keeps a static list of HomoScene wrappers for the open scenes, and loads, preloads or removes
 * scenes in coroutines run by CoroutineManager. get() builds one instance lazily; that instance
 * records the active scene and resets the list on single-mode loads. Load requests are filtered
 * against what is already loaded, loaded additively one at a time, then wrapped and appended.
 * loadingCompleted is handed to the load coroutine's handle and fires onLoadingComplete, then
 * externalEngineLoadingComplete; it is also called directly when a request filters down to
 * nothing. Removal unlinks wrappers, then drops those whose isRemoved() is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class SceneFetcher {

	/// <summary>
	/// Shared by every instance and the static helpers and created by the constructor; several
	/// lookups return null while it is still null.
	/// </summary>
	public static List<HomoScene> scenes;
	protected static HomoScene previousScene;

	/// <summary>
	/// Matched by exact name: isCommonScene treats these as common and getChapterScenesNames leaves
	/// them out.
	/// </summary>
	public static string[] excludedScenes = new string[] {
		"debug", "common", "ui", "empty", "level-selection", // ajouter tous les gestionnaires dintro
		
	};

	ProcessState state = ProcessState.DEFAULT;
	CoroutineInfo processInfoCheckReady;

	protected List<EngineObject> loadingObjects;

	public System.Action onLoadingComplete;
	public System.Action externalEngineLoadingComplete;

	/// <summary>
	/// Stages are ordered: isCommonAdded compares with &gt;=, so new values must keep this order.
	/// </summary>
	public enum ProcessState {
		DEFAULT,
		LOADING_COMMON,
		COMMON_LOADED
	}

	/// <summary>
	/// manager is assigned first, so a SceneFetcher.get() reached later in construction returns
	/// this instance instead of building another.
	/// </summary>
	public SceneFetcher() {
		manager = this;

		if(scenes == null) {
			scenes = new List<HomoScene>();
		}

		addCurrentToRoadster();

		SceneManager.sceneLoaded += onSceneLoaded;
	}

	// a scene loaded in single mode (PropSwapScene, PreloadManager) replaced all the others :
	// it is now the only scene of the roadster, and is set up the way SceneStartuper sets up new scenes
	protected void onSceneLoaded( Scene sc, LoadSceneMode mode ) {
		if(mode != LoadSceneMode.Single) return;

		Log.loading("~Fetcher~ scene '"+sc.name+"' loaded in single mode, it replaces every scene");
		// A single-mode load unloads all other scenes, so every wrapper is dropped and the new
		// active scene becomes the only entry before listeners are notified.
		scenes.Clear();
		addCurrentToRoadster();
		loadingCompleted();
	}

	/// <summary>
	/// Appends the active scene unless a wrapper with its name already exists; an unnamed active
	/// scene is only warned about and not added.
	/// </summary>
	protected void addCurrentToRoadster() {

		SpriteManager.get().setup();
	
		// current scene :
		string actvName = SceneManager.GetActiveScene().name;

		if(actvName.Length <= 0) {
			Debug.LogWarning("current scene has no name ? current scene not saved ?");
			return;
		}
		
		HomoScene homeScene = getHomoSceneByName( actvName );
		
		if( homeScene == null) {
			Log.loading("adding current scene '"+actvName+"' to roadster");
			
			scenes.Add( new HomoScene( SceneManager.GetActiveScene() ) );
		}
	}

	/// <summary>
	/// Keeps only names that hasSceneAlreadyLoaded accepts; when none remain, the callback runs at
	/// once and synchronously, not after a coroutine.
	/// </summary>
	public void removeScenes( string[] sceneNames, System.Action callback = null ) {

		// clean array
		sceneNames = filterScenes( sceneNames, false );

		// empty ?
		if (sceneNames.Length <= 0) {
			Debug.LogWarning("asked for scene removal filtered array length == 0");
			if(callback != null)
				callback();
			return;
		}

		Log.loading("~Fetcher~ removeScenes, removing scene :: "+sceneNames.Length+" scenes to remove" );
		for(int a = 0; a<sceneNames.Length; a++) {
			Log.loading("   - removing scene of name : "+sceneNames[a] );
		}

		Log.loading("Fetch is using coroutine manager to process processRemoveScenes with "+sceneNames.Length+" scene names (have a callback ? "+(callback != null)+")");
		CoroutineManager.launch( processRemoveScenes( sceneNames, callback ) );
	}

	public void loadScenesCloseScreens( string[] sceneNames ) {
		
		CoroutineManager.launch( processCloseAndLoad( sceneNames ) );
	}

	/// <summary>
	/// Polls once per frame until closeAllScreens invokes its callback, then loads; if that
	/// callback never runs, loading never starts.
	/// </summary>
	protected System.Collections.IEnumerator processCloseAndLoad( string[] sceneNames ) {

		Log.loading("Fetcher :: processCloseAndLoad :: closing all screens");
		
		bool lockProcess = true;
		UiScreensManager.get().closeAllScreens(() => {
			lockProcess = false;
		});

		while(lockProcess) {
			yield return null;
		}

		Log.loading("Fetcher :: processCloseAndLoad :: all screens are closed, now loading "+sceneNames.Length+" scenes");

		loadScenes( sceneNames );
	}

	/// <summary>
	/// Drops names already loaded, e.g. {"ui", "level1"} with ui open loads only level1; with
	/// nothing left, loadingCompleted is called directly.
	/// </summary>
	public void loadScenes( string[] sceneNames ) {

		string[] originalNames = sceneNames;

		// clean array
		sceneNames = filterScenes( sceneNames );

		// empty ?
		if (sceneNames.Length <= 0) {
			Debug.LogWarning("Fetcher, loadScenes, asked for adding scene(s) but array length AFTER FILTERING == 0");
			Debug.LogWarning("Fetcher, loadScenes, original scenes names ("+originalNames.Length+") : ");
			for(int a = 0; a<originalNames.Length; a++) {
				Debug.LogWarning("    "+originalNames[a]);
			}

			Debug.LogWarning("Fetcher, loadScenes, calling loadingComplete() instead of normal loading");
			loadingCompleted();

			return;
		}

		CoroutineManager.launch( processLoadingScenes( sceneNames ) ).setup( loadingCompleted );
		
	}

	/// <summary>
	/// Filters like loadScenes, but runs the resource preloader instead of loading; with nothing
	/// left the callback runs at once.
	/// </summary>
	public void preloadScenes( string[] sceneNames, System.Action callback = null ) {
		
		// clean array
		sceneNames = filterScenes( sceneNames );

		// empty ?
		if (sceneNames.Length <= 0) {
			Debug.LogWarning("asked for adding scene(s) filtered array length == 0");
			if(callback != null)
				callback();
			return;
		}
		
		CoroutineManager.launch( processPreloadScene( sceneNames ) ).setup( callback );

	}

	/// <summary>
	/// Goes through the scenes in order: a scene with a manifest blocks until the preloader's
	/// callback runs, and every scene is followed by two frames.
	/// </summary>
	System.Collections.IEnumerator processPreloadScene( string[] sceneNames ) {

		Debug.Log("SceneFetcher | now <b>preloading</b> scenes count : "+sceneNames.Length);

		for(int a = 0; a<sceneNames.Length; a++) {

			if(SceneResourcesPreloader.hasSceneResourcesManifest( sceneNames[a] )) {

				bool preloadResourcesComplete = false;

				Debug.Log("    └ scene <b>'"+sceneNames[a]+"'</b> | preloading ...");

				SceneResourcesPreloader.preloadSceneResources( sceneNames[a], () => {
					preloadResourcesComplete = true;
				} );

				while(!preloadResourcesComplete) {
					yield return null;
				}

				Debug.Log("     ... scene <b>"+sceneNames[a]+"</b> preloading ENDED");
			} else {
				Debug.LogWarning("    └ scene "+sceneNames[a]+" | doesn't have a manifest");
			}

			yield return null;
			yield return null;
		}
	}

	/// <summary>
	/// Names not in the list are logged and skipped; each unlink is followed by a frame, and the
	/// list is compacted once at the end.
	/// </summary>
	private IEnumerator processRemoveScenes( string[] sceneNames, System.Action callback = null ) {

		Log.loading("SceneFetcher :: ie processRemoveScenes, sceneNames["+sceneNames.Length+"] (callback ? "+(callback != null)+")");

		yield return null;

		for(int a = 0; a<sceneNames.Length; a++) {
			HomoScene sc = getHomoSceneByName(sceneNames[a]);

			if(sc == null) {
				Debug.LogWarning("SceneFetcher.getHomoSceneByName() returned null for scene name : "+sceneNames[a]);
			
			} else {
				Log.loading("SceneFetcher :: ie processRemoveScenes, unlink-ing() homo scene : "+sc.scene.name);
				sc.unlink();
				yield return null;
			}
		}

		Log.loading("ie processRemoveScenes, unlink() of all HomoScene is done, calling cleanHomoScenesArray");

		cleanHomoScenesArray();

		Log.loading("ie processRemoveScenes, done, callback ? "+(callback != null));

		if(callback != null)
			callback();
	}

	/// <summary>
	/// Unlinks each listed scene whose name the SceneTimeline timeline contains, one per frame;
	/// entries stay in place until the final compaction.
	/// </summary>
	public System.Collections.IEnumerator processRemoveGameplayScenes() {

		yield return null;

		// iterate throu all homeScenes that aren't considered common
		for(int a = 0; a<scenes.Count; a++) {

			// est de la scene considérée comme un chapitre ? (ou level)
			if(SceneTimeline.timeline.hasScene( scenes[a].scene.name )) {
				Log.loading("<color=red>destroying scene</color> of name : "+scenes[a].scene.name );
				scenes[a].unlink();
				yield return null;
			}
		}

		cleanHomoScenesArray();
	}

	/// <summary>
	/// The index advances only when nothing is removed, because RemoveAt shifts the next entry into
	/// slot a; e.g. [x, removed, removed, y] removes twice at index 1 and leaves [x, y].
	/// </summary>
	protected void cleanHomoScenesArray() {
		
		for(int a = 0; a<scenes.Count; ) {

			if( scenes[a].isRemoved() ) {
				LogHomo.scenes("scenes #"+a+" is flag as removed, removing it from actual scenes list");
				scenes.RemoveAt(a);
			} else {
				a++;
			}
		}
		LogHomo.scenes("cleanHomoScenesArray, done");
	}

	/// <summary>
	/// Caches its inputs in fields so areScenesDoneLoading and allSceneLoaded can read them;
	/// _asyncs[a] always belongs to _sceneNamesToLoad[a].
	/// </summary>
	IEnumerator processLoadingScenes( string[] sceneNames ) {

		Log.loading("processLoadingScenes() for "+sceneNames.Length+" scenes");

		// init vars
		_sceneNamesToLoad = sceneNames;
		if (_sceneNamesToLoad == null)
		{
			Debug.LogError("scene load, no names to load ? array is null");
			yield break;
		}
		_asyncs = new AsyncOperation[ sceneNames.Length ];
		if (_asyncs == null)
			Debug.LogError("no async ?");


		// CALL attach
		for(int a = 0; a<sceneNames.Length; a++) {
			// Loads run one after another: the next one starts only once this operation reports
			// isDone.
			_asyncs[a] = attachSceneByName( sceneNames[a] );
			// Wait attached
			while( !_asyncs[a].isDone ) {
				yield return null;
			}
		}

		// wait sceneload bar full progress
		Log.loading( "<b>waiting</b> for " + _asyncs.Length + " async scene(s) to <color=orange>load</color>" );

		bool notDone = true;

		while( notDone ) {
			// Check end load
			if(areScenesDoneLoading()) {
				notDone = false;
			} else
				yield return null;
		}

		// When the first load is held before activation, each load is released one frame apart,
		// and the coroutine then waits until every scene reports isLoaded.
		if(! _asyncs[0].allowSceneActivation) {
			// raise activation flag
			for(int a = 0; a<_asyncs.Length; a++) {
				_asyncs[a].allowSceneActivation = true;
				yield return null;
			}

			while(!allSceneLoaded())
				yield return null;
		}

		// one more frame
		yield return null;

		Log.loading("all asyncs is done");

		// Only the first requested scene can become active, and only if it is named, not common
		// and not prefixed "ui-"; loading {"ui-hud", "level2"} keeps the current active scene.
		Scene sc = SceneManager.GetSceneByName(extractSceneNameFromScenePath(_sceneNamesToLoad[0]));

		if (sc.name != null && 
			sc.name.Length > 0 && 
			!isCommonScene(sc.name) &&
		    !sc.name.StartsWith("ui-"))
		{
			Log.loading("SceneFetcher | <b>active scene</b> is now : <b>" + sc.name + "</b>");
			SceneManager.SetActiveScene( sc );
		}

		SpriteManager.get().setup();

		// store HomoScenes and Activate them
		string path = string.Empty;

		// Names come from paths, e.g. "Assets/Scenes/level2.unity" gives "level2"; an invalid or
		// unloaded scene ends the coroutine, leaving the rest unwrapped.
		for(int a = 0; a<_asyncs.Length; a++) {

			path = extractSceneNameFromScenePath( _sceneNamesToLoad[a] );
			sc = SceneManager.GetSceneByName( path );
			if (!sc.IsValid()) {
				Debug.LogError("scene not valid ?? should be. For name : "+_sceneNamesToLoad[a]);
				yield break;
			}
			if (!sc.isLoaded) {
				Debug.LogError(_asyncs[a]+" idx:"+a+", async not loaded ?? should be");
				yield break;
			}

			scenes.Add(new HomoScene( sc ));
		}

		Log.loading("loading of "+_asyncs.Length+" async(s) is <color=green>done</color>");
	}

	/// <summary>
	/// Either delegate may be null and is then skipped; onLoadingComplete always runs before
	/// externalEngineLoadingComplete.
	/// </summary>
	public void loadingCompleted() {

		if(onLoadingComplete != null)
			onLoadingComplete();

		if(externalEngineLoadingComplete != null)
			externalEngineLoadingComplete();
	}

	protected UnityEngine.AsyncOperation [] _asyncs;
	protected string[] _sceneNamesToLoad;

	/// <summary>
	/// True when no load has started. A load held with allowSceneActivation false counts as ready
	/// at progress 0.9, where Unity stops until activation; otherwise isDone is required.
	/// </summary>
	protected bool areScenesDoneLoading() {
		
		if(_asyncs == null) {
			return true;
		}
		
		for(int a = 0; a<_asyncs.Length; a++) {
			if (!_asyncs[a].allowSceneActivation) {
				if (_asyncs[a].progress < 0.9f) {
					return false;
				}
			} else {
				if (!_asyncs[a].isDone)
					return false;
			}
		}

		return true;
	}

	protected bool allObjectReady() {
		
		for(int a = 0; a<loadingObjects.Count; a++) {
			if(! loadingObjects[a].isLive())
				return false;
		}

		return true;
	}
	
	/// <summary>
	/// The active scene always counts as loaded; otherwise a named wrapper with a loaded scene is
	/// needed. GetSceneByName gets the raw argument, unstripped.
	/// </summary>
	private bool hasSceneAlreadyLoaded( string name ) {

		Scene sc = SceneManager.GetSceneByName( name );
		if(sc == SceneManager.GetActiveScene())
			return true;

		HomoScene hms = getHomoSceneByName(name);
		// careful, name is not always setup !
		if(hms != null && 
		   hms.scene.name != null && 
		   hms.scene.name.Length > 0 && 
		   hms.scene.isLoaded) {
			return true;
		}

		return false;
	}

	public bool isCommonAdded() {
		return state >= ProcessState.COMMON_LOADED;
	}

	public bool hasGameplayScene() {
		
		for(int a = 0; a<scenes.Count; a++) {
			if(! scenes[a].isCommon)
				return true;
		}
		
		return false;
	}

	/// <summary>
	/// add true keeps names not yet loaded; add false keeps names that are loaded. Order is kept, a
	/// name given twice is kept twice, and the local list shadows the static field.
	/// </summary>
	protected string[] filterScenes( string[] sceneNames, bool add = true ) {

		List<string> scenes = new List<string>();

		for(int a = 0; a<sceneNames.Length; a++) {
			
			// decide add or not
			if(add) {
				if(!hasSceneAlreadyLoaded( sceneNames[a] ))
					scenes.Add( sceneNames[a] );
				else
					Debug.LogWarning("skipping load of scene '"+sceneNames[a]+"' marked as already loaded");
			} else {
				if(hasSceneAlreadyLoaded( sceneNames[a] )) {
					scenes.Add( sceneNames[a] );
				} else {
					Debug.LogWarning("{SceneFetcher::filterScenes} you want to remove scene '"+sceneNames[a]+"' but it s marked as not loaded");
				}
			}
		}

		return scenes.ToArray();
	}

	/// <summary>
	/// Checks by name through SceneManager, because processLoadingScenes creates the wrappers only
	/// after this check passes.
	/// </summary>
	protected bool allSceneLoaded() {

		string scName = string.Empty;

		for(int a = 0; a<_asyncs.Length; a++) {

			scName = extractSceneNameFromScenePath( _sceneNamesToLoad[a] );
			if( !SceneManager.GetSceneByName( scName ).isLoaded)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Searches scenes in list order and returns the first holding a prop with the scenario's name
	/// that casts to PropScenario.
	/// </summary>
	public static HomoScene getCurrentSceneOfMatchingScenario( PropScenario scenario ) {
		
		// find one props named the same way..
		for(int a = 0; a<scenes.Count; a++) {

			PropScenario ps = scenes[a].getPropByName( scenario.name ) as PropScenario;
			if(ps != null) {
				return scenes[a];
			}
		}

		Debug.LogWarning("~SceneFetcher~ couldn't locate owner scene for senario : "+scenario.name, scenario.gameObject);
		return null;
	}

	public static HomoScene getCurrentActiveScene() {
		Scene sc = SceneManager.GetActiveScene();
		if(scenes == null) return null;
		for( int a = 0; a<scenes.Count; a++ ) {
			if( scenes[a].scene == sc && !scenes[a].isCommon ) {
				return scenes[a];
			}
		}
		return null;
	}
	
	protected static AsyncOperation attachSceneByName(string sceneName) {
		
		return SceneManager.LoadSceneAsync(sceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive );
	}
	
	protected static SceneFetcher manager;

	public static bool isSceneLoadedByName( string sceneName ) {
		HomoScene hs = getLoadedSceneByName( sceneName );
		
		return (hs != null);
	}
	
	public static HomoScene getLoadedSceneByName( string sceneName ) {
		
		if(scenes == null) return null;

		for(int a = 0; a<scenes.Count; a++) {
			 if( scenes[a].scene.name == sceneName) {
				return scenes[a];
			}
		}
		return null;
	}
	
	public static List<HomoScene> getScenes() {
		return scenes;
	}

	public static List<HomoScene> getNonActiveGameplayScenes() {

		Scene actv = SceneManager.GetActiveScene();

		List<HomoScene> rv = new List<HomoScene>();

		for(int a = 0; a<scenes.Count; a++) {
			// not considered general scene, common scene
			if(!scenes[a].isCommon && scenes[a].scene != actv) {
				rv.Add( scenes[a] );
			}
		}
		return rv;
	}
	
	public static ProcessState getState() {
		return manager.state;
	}
	
	/// <summary>
	/// Returns [folder, name]. When stringExtensions.count reports fewer than three '/', only index
	/// 1 is set and index 0 stays null. The extension is kept.
	/// </summary>
	public static string [] getScenePathInfo( string scenePath ) {

		if(stringExtensions.count( scenePath, "/" ) < 3) {
			// ok mais je veux l'adresse relative a partir de "scenes/"
			string [] pathEnd = scenePath.Split("/"[0]);

			string [] sepath = new string[2];
			sepath[1] = pathEnd[pathEnd.Length-1];
			return sepath;
		}

		string [] rv = new string[2];
		
		if(scenePath.IndexOf("/") > -1) {
			// split and get end of tabl
			string [] path = scenePath.Split("/"[0]);
			
			// we take the 2 last : folder / sceneName !
			rv[0] = path[ path.Length-2 ];
			rv[1] = path[ path.Length-1 ];
		}
		
		return rv;
	}

	/// <summary>
	/// Keeps the last '/' segment, then everything before its first '.', e.g.
	/// "Assets/Scenes/level.v2.unity" gives "level"; a name with neither character is returned
	/// unchanged.
	/// </summary>
	public static string extractSceneNameFromScenePath( string scenePath ) {
		string rv = scenePath;

		// split
		if(scenePath.IndexOf("/") > -1) {
			string [] path = scenePath.Split("/"[0]);
			rv = path[path.Length-1];
		}

		// remove file extensions
		if(rv.IndexOf(".") > -1) {
			string [] str = rv.Split("."[0]);
			rv = str[0];
		}

		return rv;
	}
	
	public static HomoScene getHomoSceneByName(string nm) {

		if(scenes == null) return null;

		// clean scene path if there is any
		string name = extractSceneNameFromScenePath(nm);

		for(int a = 0; a<scenes.Count; a++) {
			if(scenes[a].scene.name == name) {
				return scenes[a];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Skips unnamed scenes, "ui-" scenes and exact matches in excludedScenes; e.g. {ui, common,
	/// level1, ui-hud} gives {"level1"}.
	/// </summary>
	public static string [] getChapterScenesNames() {
		List<string> names = new List<string>();
		for(int a = 0; a<scenes.Count; a++) {

			if(string.IsNullOrEmpty(scenes[a].scene.name)) {
				continue;
			}

			if(scenes[a].scene.name.StartsWith("ui-")) {
				continue;
			}

			bool ignore = false;
			for(int b = 0; b<excludedScenes.Length; b++) {
				if(scenes[a].scene.name == excludedScenes[b]) {
					ignore = true;
				}
			}
			if(ignore) continue;

			Log.loading("Fetcher, getChapterScenesNames, adding "+scenes[a].scene.name);
			names.Add( scenes[a].scene.name);
		}
		return names.ToArray();
	}

	public static string[] getHomoScenesNames() {
		
		List<string> names = new List<string>();
		for(int a = 0; a<scenes.Count; a++)
			names.Add( scenes[a].scene.name );
		
		return names.ToArray();
	}
	
	/// <summary>
	/// Exact match against excludedScenes only, so "ui-hud" is not common here even though other
	/// code skips the "ui-" prefix.
	/// </summary>
	public static bool isCommonScene( string name ) {
		return System.Array.Exists( excludedScenes, nm => nm == name );
	}
	
	/// <summary>
	/// UnloadUnusedAssets returns an AsyncOperation that is not awaited, so GC.Collect runs while
	/// that unload may still be in progress.
	/// </summary>
	public static void cleanMemory() {
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Compares the transform's root with the root objects of each loaded scene; when none matches
	/// it returns a default Scene, whose IsValid() is false.
	/// </summary>
	public static Scene getSceneOfTransform( Transform tr ) {
		
		Transform tDeepest = tr.root;
		
		for(int a = 0; a < SceneManager.sceneCount; a++) {
			
			Scene sc = SceneManager.GetSceneAt( a );
			GameObject [] na = sc.GetRootGameObjects();
			
			for(int b = 0; b < na.Length; b++) {
				
				if( na[b].transform == tDeepest)
					return sc;
			}
		}
		
		return new Scene();
	}
	
	/// <summary>
	/// The constructor assigns manager itself, which is why the result of new is not kept.
	/// </summary>
	public static SceneFetcher get() {
		if(manager == null)
			new SceneFetcher();
		
		return manager;
	}
}
