/*
 * Links a scene's prop-state flow to the scene timeline and data tracking. Helper props call its
 * event_ methods. Moving the SceneTimeline step forward or back loads the scenes that step needs
 * and that are not yet loaded. event_unload removes scenes the current step does not use, and
 * event_preload loads the next step's scenes ahead of time. event_solved runs the data-tracking
 * steps before advancing. Most paths end in queueNextState so the prop's state sequence resumes,
 * and debug key combos checked every engine update can force the solved or next state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

//Permet de faire le lien entre les Dialogue et le flux de puzzle de la scene.
public class PropScenario : PropBase
{
    #region variables
    protected KeyCombo debugCombo;
    protected KeyCombo debugCombo_next_state;
    protected KeyCombo debugCombo_next_state_alt;
    /// <summary>
    /// Latch so combos are tested once per press: set when any key goes down, cleared only after
    /// every key is released.
    /// </summary>
    protected bool _pressedDebug;
    #endregion

    #region init
    protected override void build() {
        base.build();

        // Combo that forces the "solved" state.
        var keyCodesSkip = new KeyCode[] { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow };
        debugCombo = new KeyCombo(keyCodesSkip);

        // Keypad and number-row combos that both queue the next state.
        debugCombo_next_state = new KeyCombo(new KeyCode[] { KeyCode.Keypad1, KeyCode.Keypad2 });
        debugCombo_next_state_alt = new KeyCombo(new KeyCode[] { KeyCode.Alpha1, KeyCode.Alpha2 });
    }
    protected override bool checkFrameworkCompatibility() {
        return base.checkFrameworkCompatibility();
    }
    #endregion

    #region logic
    public override void sceneLaunch() {
        base.sceneLaunch();

        // Tracking starts only on objects tagged DataAsking or DataTracking.
        if (mustTrackData()) {
            DataManager.get().startTracking(this);
        }

    }

    protected override void updateEngine() {
        base.updateEngine();
        update_debug();
    }



    #region debug
    protected void update_debug() {
        // Combos are read only on the first frame a key is held after a full release, so holding
        // keys does not repeat the action.
        if (Input.anyKey && !_pressedDebug) {
            _pressedDebug = true;
            if (debugCombo.keyPressed()) {
                onDebugSkip();
            }

            if (debugCombo_next_state_alt.keyPressed()) {
                queueNextState();
            }

            if (debugCombo_next_state.keyPressed()) {
                queueNextState();
            }
        }
        else if (!Input.anyKey && _pressedDebug) {
            _pressedDebug = false;
        }
    }
    protected void onDebugSkip() {
        Debug.LogWarning("Debug | combo on scenario done | calling solved");
        // Ends tracking with killTracking before forcing the solved state, while event_solved uses
        // stopTracking instead.
        if (mustTrackData()) {
            DataManager.get().killTracking();
        }
        queueState("solved", false ,0 );
    }
    #endregion


    #region timeline events
    #region timeline events > next state
    //la scène de transisiton appelle quand elle a enfin tout terminé
    public void event_nextTimeline() {
        // Moves one step on and loads only the scenes that step lists but the chapter has not
        // loaded; with nothing missing, no load starts.
        int step = SceneTimeline.incStep();
        LogHomo.scenario("~Scenario~  " + name + " called for next step in timeline : step is now " + step, null);
        if (SceneTimeline.isValidStep(step)) {
            var scenes_loaded = SceneFetcher.getChapterScenesNames();
            string[] missingScenesNames = SceneTimeline.timeline.getMissingSceneStep(step, scenes_loaded);
            LogHomo.scenario("~Scenario~   <b>step " + step + " found " + missingScenesNames.Length + " missing scenes to load", null);
            for (int index = 0; index < missingScenesNames.Length; index++) {
                string rsc = missingScenesNames[index];
                LogHomo.scenario("  └ " + rsc, null);
            }
            if (missingScenesNames.Length > 0) {
                var fetcher = SceneFetcher.get();
                fetcher.loadScenes(missingScenesNames);
            }
        } else {
            LogHomo.scenario("<b>END OF TIMELINE ??</b>", null);
            // Past the last step, swaps to the scene at build index 0, passed as its path.
            var mainScene = SceneUtility.GetScenePathByBuildIndex(0);
            SceneSwapper.swapSceneTimeline(mainScene, null);
        }
    }
    #endregion

    #region timeline events > previous state
    //la scène de transisiton appelle quand elle a enfin tout terminé
    public void event_previousTimeline() {
        // Steps back, and keeps stepping back while every missing scene name contains "trans",
        // including when none are missing. For example, if step 5 misses only "trans_a", step 4 is
        // tried; if step 4 misses "trans_b" and "level2", both are loaded.
        int step = SceneTimeline.decrStep();
        if (SceneTimeline.isValidStep(step)) {
            var scenes_loaded = SceneFetcher.getChapterScenesNames();
            string[] missingScenesNames = SceneTimeline.timeline.getMissingSceneStep(step, scenes_loaded);
            while (SceneTimeline.isValidStep(step)) {

                bool containsSomeGameplay = false;
                for (int i = 0; i < missingScenesNames.Length; i++) {
                    if (!missingScenesNames[i].Contains("trans")) {
                        containsSomeGameplay = true;
                        break;
                    }
                }
                if (containsSomeGameplay) break;

                step = SceneTimeline.decrStep();
                scenes_loaded = SceneFetcher.getChapterScenesNames();
                missingScenesNames = SceneTimeline.timeline.getMissingSceneStep(step, scenes_loaded);
            }
            // Walking back past the first step falls through to the build index 0 scene.
            if (SceneTimeline.isValidStep(step)) {
                Debug.Log("<b>step " + step + " of timeline</b> loading scenes (" + missingScenesNames.Length + ") : ");
                for (int index = 0; index < missingScenesNames.Length; index++) {
                    string rsc = missingScenesNames[index];
                    Debug.Log("  " + rsc);
                }
                var fetcher = SceneFetcher.get();
                fetcher.loadScenes(missingScenesNames);
            } else {
                Debug.LogWarning("<b>END OF TIMELINE ??</b>");
                var mainScene = SceneUtility.GetScenePathByBuildIndex(0);
                SceneSwapper.swapSceneTimeline(mainScene, null);
            }

        } else {
            Debug.LogWarning("<b>END OF TIMELINE ??</b>");
            var mainScene = SceneUtility.GetScenePathByBuildIndex(0);
            SceneSwapper.swapSceneTimeline(mainScene, null);
        }
    }
    #endregion

    public void event_unload(System.Action onCompletion) {
        var scenes_loaded = SceneFetcher.getChapterScenesNames();
        // Chapter scenes that are loaded but not used by the current step.
        string[] unused = SceneTimeline.timeline.getUnusedScenesStep(SceneTimeline.timelineStep, scenes_loaded);


        Log.loading("PropScenario | event_unload | scenario of : " + name + " | timeline step : " + SceneTimeline.timelineStep + " | SceneTimeline returned " + unused.Length + " unused scenes names", null);
        for (int i = 0; i < unused.Length; i++) {
            Debug.Log("    " + unused[i]);
        }
        // Both branches run onUnloaded before the caller's callback, so the next state is already
        // queued when onCompletion runs; onCompletion must not be null.
        if (unused.Length <= 0) {
            Log.loading("PropScenario | no unused scene to unload | calling callbacks", null);
            //si on a pas de scenes à dégager on ne fait rien a part faire les callbacks
            onUnloaded();
            onCompletion.Invoke();
        }
        else {
            Log.loading(name + " | <b>removing " + unused.Length + " unused scenes</b>", null);
            for (int i = 0; i < unused.Length; i++) {
                Log.loading("  L unused[" + i + "] : " + unused[i], null);
            }
            // Keeps the same order after the removal finishes.
            SceneFetcher.get().removeScenes(unused, () => {
                Log.loading("PropScenario | event_unload | Callback of SceneFetcher.get().removeScenes of " + unused.Length + " scenes", null);
                onUnloaded();
                onCompletion.Invoke();
            });
        }
    }
    //callback of event_unload
    //on a bien tout virer on peut se remettre a bosser
    protected void onUnloaded() {
        Log.loading(name + ", onUnloaded, now cleaning memomry", null);
        // Memory cleanup runs only after every removal has reported done.
        SceneFetcher.cleanMemory();

        queueNextState();
    }
    #endregion

    #region preload events
    public void event_preload(bool mustWait) {
        // Looks one step ahead of the current step.
        int tlPreload = SceneTimeline.timelineStep + 1;
        if (SceneTimeline.isValidStep(tlPreload)) {
            var scenes_loaded = SceneFetcher.getChapterScenesNames();
            string[] missingScenesNames_Preload = SceneTimeline.timeline.getMissingSceneStep(tlPreload, scenes_loaded);
            Debug.LogWarning("~Scenario~ #Preload# event_preload() SceneTimeline checking preload for next step <b>" + tlPreload + "</b>, found " + missingScenesNames_Preload.Length + " missing scenes to _preload_");

            //si on a des scènes a charger
            if (missingScenesNames_Preload.Length > 0) {

                // When waiting, the preload callback queues the next state and the return stops it
                // being queued twice. Otherwise the preload runs in the background and the state
                // moves on at once, as it also does when the next step is invalid or nothing is
                // missing.
                if (mustWait) {
                    SceneFetcher.get().preloadScenes(missingScenesNames_Preload, onPreloadDone);
                    return;
                }
                else {
                    SceneFetcher.get().preloadScenes(missingScenesNames_Preload, null);
                }
            }
        }

        onPreloadDone();

    }
    void onPreloadDone() {
        queueNextState();
    }
    #endregion

    #region solved events
    public void event_solved() {
        // Data is handled only if DataManager holds data and the object carries a tracking tag.
        if (mustProcessData()) {
            DataManager.get().setLevelDone(true);
            DataManager.get().stopTracking();

            if (willAskData()) {
                // DataAsking objects start the "data-tracking" prop instead of advancing; the
                // timeline moves on only when event_dataTrackingDone is called, as
                // PropScenarioDataAskingDone does.
                getPropByName("data-tracking").queueState("start", false, 0);
            }
            else {
                event_dataTrackingDone();
            }
        }
        else {
            event_dataTrackingDone();
        }
    }



    public void event_dataTrackingDone() {
        // Data is sent before the timeline advances.
        DataManager.send_datas();
        event_nextTimeline();
    }
    #endregion
    #endregion

    #region logic utils
    public bool mustProcessData() {
        return isTrackingData() && mustTrackData();
    }
    public bool isTrackingData() {
        return DataManager.get().getData() != null;
    }
    public bool willAskData() {
        return gameObject.CompareTag("DataAsking");
    }
    public bool mustTrackData() {
        // A DataAsking tag alone is enough to make this true.
        if (willAskData() || gameObject.CompareTag("DataTracking")) {
            return true;
        }
        else {
            return false;
        }
    }
    #endregion

    #region static
    public static PropScenario getScenario(Transform context) {
        // Searches the context and its parents; logs an error and returns null when none is found.
        var l_scenario = context.GetComponentInParent<PropScenario>();
        if (l_scenario == null) {
            Debug.LogError("no scenario ?");
        }
        return l_scenario;
    }
    public static PropScenario getScenario() {
        // First PropScenario found under the active scene's root objects in root order, or null
        // without a log.
        PropScenario l_scenario = null;
        var scene = SceneManager.GetActiveScene();
        var roots = scene.GetRootGameObjects();
        foreach (var root in roots) {
            l_scenario = root.GetComponentInChildren<PropScenario>();
            if (l_scenario != null) break;
        }

        return l_scenario;
    }
    #endregion
}
