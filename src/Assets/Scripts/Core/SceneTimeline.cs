using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's course : a list of steps, each step is the set of scenes loaded together
/// (gameplay scenes and "trans" transition scenes). timelineStep is where the player stands.
/// </summary>
public class SceneTimeline {

	// the steps are the game's data : src/Resources/timeline/steps.txt, one step per line, scene names separated by commas
	protected const string stepsResourcePath = "timeline/steps";

	// current step index (-1 : not on the timeline, e.g. the level selection)
	public static int timelineStep = 0;

	protected static SceneTimeline _timeline;
	public static SceneTimeline timeline {
		get {
			if(_timeline == null) create();
			return _timeline;
		}
	}

	protected List<string[]> steps = new List<string[]>();

	protected SceneTimeline( string data ) {

		if(string.IsNullOrEmpty(data)) return;

		string[] lines = data.Split('\n');
		for(int a = 0; a<lines.Length; a++) {
			string line = lines[a].Trim();
			if(line.Length <= 0 || line.StartsWith("#")) continue;

			List<string> names = new List<string>();
			string[] parts = line.Split(',');
			for(int b = 0; b<parts.Length; b++) {
				string nm = parts[b].Trim();
				if(nm.Length > 0 && !names.Contains(nm)) names.Add(nm);
			}
			if(names.Count > 0) steps.Add( names.ToArray() );
		}
	}

	// called at boot by EngineManager : loads the steps
	public static void create() {

		if(_timeline != null) return;

		TextAsset asset = Resources.Load<TextAsset>( stepsResourcePath );
		if(asset == null) {
			Debug.LogError("SceneTimeline | no timeline data at Resources/"+stepsResourcePath+" | timeline is empty");
			_timeline = new SceneTimeline( string.Empty );
			return;
		}

		_timeline = new SceneTimeline( asset.text );
		LogHomo.timeline("SceneTimeline | created with "+_timeline.steps.Count+" steps");
	}

	public static bool isValidStep( int step ) {
		return step >= 0 && step < timeline.steps.Count;
	}

	public static int incStep() {
		timelineStep++;
		LogHomo.timeline("SceneTimeline | step is now "+timelineStep);
		return timelineStep;
	}

	public static int decrStep() {
		timelineStep--;
		LogHomo.timeline("SceneTimeline | step is now "+timelineStep);
		return timelineStep;
	}

	// first step that holds that scene, -1 if none
	public static int getSceneTimelineStep( string pathOrName ) {

		if(string.IsNullOrEmpty(pathOrName)) return -1;

		string name = SceneFetcher.extractSceneNameFromScenePath( pathOrName );
		for(int a = 0; a<timeline.steps.Count; a++) {
			if(System.Array.IndexOf( timeline.steps[a], name ) > -1) {
				return a;
			}
		}

		LogHomo.timeline("SceneTimeline | scene '"+name+"' is not on the timeline");
		return -1;
	}

	// the last step, at or before the given one, that holds a gameplay scene (not only "trans" scenes), -1 if none
	public static int getLastOnSceneStep( int step ) {

		for(int a = step; isValidStep(a); a--) {
			string[] names = timeline.steps[a];
			for(int b = 0; b<names.Length; b++) {
				if(!names[b].Contains("trans")) {
					return a;
				}
			}
		}

		return -1;
	}

	// is the scene part of the timeline (a chapter scene) ?
	public bool hasScene( string name ) {

		if(string.IsNullOrEmpty(name)) return false;

		name = SceneFetcher.extractSceneNameFromScenePath( name );
		for(int a = 0; a<steps.Count; a++) {
			if(System.Array.IndexOf( steps[a], name ) > -1) {
				return true;
			}
		}
		return false;
	}

	// the step's scenes that are not loaded
	public string[] getMissingSceneStep( int step, string[] loadedNames ) {

		List<string> missing = new List<string>();
		if(!isValidStep(step)) {
			Debug.LogWarning("SceneTimeline | getMissingSceneStep | step "+step+" is not a valid step");
			return missing.ToArray();
		}

		string[] names = steps[step];
		for(int a = 0; a<names.Length; a++) {
			if(loadedNames == null || System.Array.IndexOf( loadedNames, names[a] ) < 0) {
				missing.Add( names[a] );
			}
		}
		return missing.ToArray();
	}

	// the loaded (chapter) scenes that the step does not use
	public string[] getUnusedScenesStep( int step, string[] loadedNames ) {

		List<string> unused = new List<string>();
		if(loadedNames == null) return unused.ToArray();

		string[] names = isValidStep(step) ? steps[step] : new string[0];
		for(int a = 0; a<loadedNames.Length; a++) {
			if(string.IsNullOrEmpty(loadedNames[a])) continue;
			if(System.Array.IndexOf( names, loadedNames[a] ) < 0 && !unused.Contains(loadedNames[a])) {
				unused.Add( loadedNames[a] );
			}
		}
		return unused.ToArray();
	}
}
