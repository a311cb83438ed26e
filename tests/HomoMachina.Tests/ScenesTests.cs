/*
 * drives the scene modules inside a booted game. Each test registers the timeline scenes it needs
 * with chapter, builds props in a freshly loaded scene with Game.load, then lets frames run with
 * Game.until or Game.frames. It asserts on which scenes are loaded, on the static
 * SceneTimeline.timelineStep shared by every test, and on PlayerPrefs. The constructor and Dispose
 * reset that shared state around each test. Step numbers in the asserts are indexes in the
 * timeline, e.g. solving level-01 at step 0 lands on step 1, trans-01
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// [scenes] J48-J50: scene modules, the scenario stepping through the timeline (src/Resources/timeline/steps.txt :
// 0 level-01, 1 trans-01, 2 level-02, 3 trans-02, 4 level-03 + level-03-b, 5 trans-03, 6 level-04), save
public class ScenesTests : IDisposable
{
    // the timeline's scenes are registered by each test, each a "(level)" root; what a test builds in them is its own
    static void chapter(string name, Action<GameObject> build = null)
    {
        // build runs only when the scene is actually loaded, so whatever a test captures in it
        // stays null until then; with no build the scene is just an empty "(level)" root
        Host.registerScene(name, () => build?.Invoke(new GameObject("(level)")));
    }

    // a scenario prop whose states (in order, the first is the default) carry the given modules
    static PropScenario scenario(GameObject level, string name, params (string state, Action<GameObject> modules)[] states)
    {
        GameObject go = Game.child(level, "prop-scenario-" + name);
        PropScenario s = go.AddComponent<PropScenario>();
        // each state is named "state-" plus its label, in the order given, so a later
        // queueState("solved") or isAtState("next") matches the label alone
        foreach (var st in states) st.modules(Game.state(s, "state-" + st.state));
        return s;
    }

    /// <summary>
    /// a long wait that parks the prop in that state, so the test can check it without the chain
    /// moving on
    /// </summary>
    static void wait(GameObject state) => state.AddComponent<PropWait>().waitingTime = 10f;
    static bool loaded(string scene) => SceneFetcher.isSceneLoadedByName(scene);

    public ScenesTests()
    {
        // xunit builds a new instance per test, so every test boots and starts at step 0
        // (level-01) unless it sets its own step afterwards
        Game.boot();
        SceneTimeline.timelineStep = 0;
    }

    // each test leaves the game as booted: the timeline's scenes gone, the opening and common scenes loaded
    public void Dispose()
    {
        // gameplay scenes are killed first and frames pass so their unloads finish before the boot
        // scenes are checked
        PropKillScenarioScenes.killGameplays();
        Game.frames(10);
        // tests unload mainMenu or swap in single mode, which can drop these; only the missing
        // ones are reloaded
        string[] boot = Array.FindAll(new[] { "mainMenu", "ui", "common", "debug" }, n => !loaded(n));
        if (boot.Length > 0) Game.loadScenes(boot);
        // splashscreens is left by the single-mode swap test and is not part of the booted set
        if (loaded("splashscreens")) SceneFetcher.get().removeScenes(new[] { "splashscreens" });
        Game.frames(5);
    }

    [Fact]
    public void J48_load_and_unload_modules_bring_a_scene_in_and_out_and_the_chain_goes_on()
    {
        PropBase inLevel2 = null, door = null;
        bool launched = false;
        // launched turns true only when level-02's lamp enters its default state, i.e. once the
        // loaded scene has started its props
        chapter("level-02", l =>
        {
            inLevel2 = Game.prop(l, "prop-lamp");
            Game.state(inLevel2, "state-default").AddComponent<PropCallback>().onLaunch = () => launched = true;
        });
        // the door loads level-02, waits half a second, unloads it and only then moves to
        // state-done, so the two checks below see both halves
        Game.load(l =>
        {
            door = Game.prop(l, "prop-door");
            GameObject s = Game.state(door, "state-default");
            s.AddComponent<PropLoadScene>().sceneName = "level-02";
            s.AddComponent<PropWait>().waitingTime = 0.5f;
            s.AddComponent<PropUnloadScene>().sceneName = "level-02";
            s.AddComponent<PropChangeStateNext>();
            wait(Game.state(door, "state-done"));
        });
        Game.until(() => launched);
        Assert.True(loaded("level-02"));
        // loading level-02 by name puts the timeline on that scene's index, 2
        Assert.Equal(2, SceneTimeline.timelineStep);
        Game.until(() => door.isAtState("done"));
        Assert.False(loaded("level-02"));
        // a destroyed Unity object compares equal to null, so this checks the prop went with its
        // scene, not that the field was cleared
        Assert.True(inLevel2 == null, "the unloaded scene's prop is still there");
    }

    [Fact]
    public void J49_a_solved_scenario_moves_one_step_loads_the_step_scenes_then_unloads_the_unused_ones()
    {
        PropScenario trans = null;
        // trans-01's scenario first unloads unused scenes, then preloads, then parks in next; the
        // test only waits for next
        chapter("trans-01", l => trans = scenario(l, "trans-01",
            ("default", s => s.AddComponent<PropScenarioUnload>()),
            ("preload", s => s.AddComponent<PropScenarioPreload>()),
            ("next", wait)));
        PropScenario level = null;
        Game.load(l => level = scenario(l, "level-01", ("default", wait), ("solved", s =>
        {
            s.AddComponent<PropLoadingVisibility>();
            s.AddComponent<PropScenarioNextTimeline>();
        })));
        // read now, because once level-01 is unloaded the scenario object is gone
        string levelScene = level.gameObject.scene.name;
        level.queueState("solved");
        Game.until(() => loaded("trans-01"));
        Assert.Equal(1, SceneTimeline.timelineStep);
        // PropLoadingVisibility in the solved state shows the loading screen before the step
        // changes; trans-01's chain hides it again by the time it reaches next
        Assert.True(UiLoading.get().isVisible());
        Game.until(() => trans.isAtState("next"));
        // level-01 is not used by step 1, so trans-01's unload module removes it
        Assert.False(loaded(levelScene));
        Assert.False(UiLoading.get().isVisible());
        Assert.False(loaded("level-02"), "the preload loaded the next step's scene");
    }

    [Fact]
    public void J49_debug_key_combos_move_a_live_scenario_to_its_next_state_once_per_press_or_to_solved()
    {
        PropScenario level = null;
        Game.load(l => level = scenario(l, "level-01", ("default", wait), ("next", wait), ("last", wait), ("solved", wait)));
        // keys are held for five frames and released, so a combo that fired every frame would move
        // more than one state
        void hold(params KeyCode[] keys)
        {
            foreach (KeyCode k in keys) Host.key(k, true);
            Game.frames(5);
            foreach (KeyCode k in keys) Host.key(k, false);
            Game.frames(2);
        }
        // one press moves from default to next only, not on to last
        hold(KeyCode.Alpha1, KeyCode.Alpha2);
        Assert.Equal("state-next", Game.stateOf(level));
        // the arrow combo skips last and goes straight to solved
        hold(KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow);
        Assert.Equal("state-solved", Game.stateOf(level));
    }

    [Fact]
    public void J49_a_preload_with_nothing_to_preload_goes_on()
    {
        // step 6 is the last one, so there is no following step to preload and the module must
        // still hand over to next
        SceneTimeline.timelineStep = 6;
        PropScenario last = null;
        Game.load(l => last = scenario(l, "level-04", ("default", s => s.AddComponent<PropScenarioPreload>()), ("next", wait)));
        Game.until(() => last.isAtState("next"), 30);
    }

    [Fact]
    public void J49_the_end_of_the_timeline_and_the_swap_to_origin_go_back_to_the_opening_scene()
    {
        SceneTimeline.timelineStep = 6;
        Game.load(l => scenario(l, "level-04", ("default", s =>
        {
            s.AddComponent<PropUnloadScene>().sceneName = "mainMenu";
            s.AddComponent<PropScenarioNextTimeline>();
        })));
        // mainMenu is unloaded by the test itself so its return after the end of the timeline can
        // be seen
        Game.until(() => !loaded("mainMenu"));
        Game.until(() => loaded("mainMenu"));
        // going past the last step leaves the timeline at -1 rather than wrapping to 0
        Assert.Equal(-1, SceneTimeline.timelineStep);

        Game.load(l =>
        {
            PropBase door = Game.prop(l, "prop-door");
            GameObject s = Game.state(door, "state-default");
            s.AddComponent<PropUnloadScene>().sceneName = "mainMenu";
            // the swap to origin brings back the opening scene and makes it the active one, as the
            // last assert checks
            s.AddComponent<PropSwapToOriginScene>();
        });
        Game.until(() => !loaded("mainMenu"));
        Game.until(() => loaded("mainMenu"));
        Assert.Equal("mainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J49_skipping_back_passes_the_transition_steps_and_loads_the_previous_level()
    {
        SceneTimeline.timelineStep = 2;
        chapter("level-01");
        // from step 2 backwards, trans-01 at step 1 is passed over and level-01 at step 0 is
        // loaded
        Game.load(l => scenario(l, "level-02", ("default", s => s.AddComponent<PropSkipTimeline>().direction = PropSkipTimeline.Direction.Previous)));
        Game.until(() => loaded("level-01"));
        Assert.Equal(0, SceneTimeline.timelineStep);
        Assert.False(loaded("trans-01"));
    }

    [Fact]
    public void J49_a_fade_transition_ends_when_its_fade_state_sends_idle_to_the_transition_logic()
    {
        // the fader's fade-off state waits 0.3 seconds, then sends "idle" to the transition logic,
        // which ends the transition and calls back
        MachineLogicSceneTransition logic = null;
        PropBase fader = null;
        bool complete = false;
        Game.load(l =>
        {
            fader = Game.prop(l, "prop-transition");
            MeshRenderer screen = Game.child(fader.gameObject, "screen").AddComponent<MeshRenderer>();
            screen.sharedMaterial = new Material((Shader)null);
            logic = fader.gameObject.AddComponent<MachineLogicSceneTransition>();
            logic.fadeScreen = screen;
            logic.fadeOffState = "fade-off";
            wait(Game.state(fader, "state-idle"));
            GameObject off = Game.state(fader, "state-fade-off");
            off.AddComponent<PropWait>().waitingTime = 0.3f;
            var idle = off.AddComponent<PropSendEventToLogics>();
            idle.eventName = "idle";
            idle.logics = new MachineLogic[] { logic };
        });
        var at = new Vector3(1, 2, 0);
        // launching an Off fade puts the fader in fade-off within two frames and moves its screen
        // to the given point
        MachineLogicSceneTransition.launchTransition(at, MachineLogicSceneTransition.eFadeType.Off, () => complete = true);
        Game.frames(2);
        Assert.Equal("state-fade-off", Game.stateOf(fader));
        Assert.Equal(at, logic.fadeScreen.transform.position);
        Assert.False(complete);
        // complete stays false until the "idle" event arrives after the wait
        Game.until(() => complete, 30);
        Game.frames(2);
        Assert.Equal("state-idle", Game.stateOf(fader));
    }

    [Fact]
    public void J48_a_scene_loaded_in_single_mode_replaces_the_others_and_is_set_up()
    {
        PropBase splash = null;
        bool preloadShown = false;
        // level-01 carries a PreloadManager; the test then expects splashscreens to be loaded and
        // to show while the loading screen is up
        chapter("level-01", l => Game.child(l, "[preload]").AddComponent<PreloadManager>());
        Host.registerScene("splashscreens", () =>
        {
            preloadShown = UiLoading.get().isVisible();
            splash = Game.prop(new GameObject("(splash)"), "prop-splash");
            wait(Game.state(splash, "state-default"));
        });
        GameObject kept = null;
        Game.load(l =>
        {
            // ObjectKeeper is on an object outside any level, and the assert below checks it
            // outlives the single-mode swap
            kept = new GameObject("[kept]");
            kept.AddComponent<ObjectKeeper>();
            Game.state(Game.prop(l, "prop-door"), "state-default").AddComponent<PropSwapScene>().sceneName = "level-01";
        });
        Game.until(() => splash != null && splash.isAtState("default"));
        Assert.True(preloadShown);
        // after the swap, splashscreens is the only one of the game's scenes still listed
        Assert.Equal(new[] { "splashscreens" }, SceneFetcher.getHomoScenesNames());
        Assert.True(kept != null, "the kept object went with its scene");
        // the kept object survives scene changes, so Dispose would not remove it
        UnityEngine.Object.Destroy(kept);
    }

    [Fact]
    public void J48_scene_menu_opens_the_next_scene_of_its_list_and_killing_the_scenario_scenes_spares_the_others()
    {
        chapter("level-01");
        chapter("level-02");
        PropBase menu = null;
        // Game.load's result gives the menu's own scene name for the last check
        string menuScene = Game.load(l =>
        {
            menu = Game.prop(l, "prop-menu");
            wait(Game.state(menu, "state-default"));
            var next = Game.state(menu, "state-next").AddComponent<PropSceneMenu>();
            next.action = PropSceneMenu.LevelSwapDirection.Next;
            next.scenes = new[] { "level-01", "level-02" };
            Game.state(menu, "state-kill").AddComponent<PropKillScenarioScenes>();
        }).scene.name;
        // level-01 is loaded directly, so the menu has a current entry; Next moves from it to the
        // following one in its list
        SceneFetcher.get().loadScenes(new[] { "level-01" });
        Game.until(() => loaded("level-01"));
        menu.queueState("next");
        Game.until(() => loaded("level-02"));
        // level-02 sits at timeline index 2, so loading it through the menu sets that step
        Assert.Equal(2, SceneTimeline.timelineStep);
        menu.queueState("kill");
        // the kill module removes both levels but leaves the menu's scene, which is not a scenario
        // scene
        Game.until(() => !loaded("level-01") && !loaded("level-02"));
        Assert.True(loaded(menuScene));
    }

    [Fact]
    public void J50_save_modules_keep_the_step_in_player_prefs_and_a_saved_game_loads_its_step()
    {
        chapter("level-02");
        SceneTimeline.timelineStep = 1;
        PropBase menu = null;
        Game.load(l =>
        {
            menu = Game.prop(l, "prop-menu");
            GameObject s = Game.state(menu, "state-default");
            // NextStep saves the step after the current one, 1 + 1 = 2, as both the last and the
            // furthest step
            s.AddComponent<PropSaveProgression>().saveMode = PropSaveProgression.savemode.NextStep;
            s.AddComponent<PropChangeStateNext>();
            wait(Game.state(menu, "state-saved"));
            Game.state(menu, "state-continue").AddComponent<PropLoadSavedGame>();
        });
        Game.until(() => menu.isAtState("saved"));
        Assert.Equal(2, PlayerPrefs.GetInt("lastTimelineStep"));
        Assert.Equal(2, PlayerPrefs.GetInt("maxTimelineStep"));
        // the step is moved away so that continuing has to restore 2 from the save
        SceneTimeline.timelineStep = 0;
        menu.queueState("continue");
        Game.until(() => loaded("level-02"));
        Assert.Equal(2, SceneTimeline.timelineStep);
    }

    [Fact]
    public void J50_a_cleared_save_starts_a_new_game_and_the_pref_modules_set_clear_and_ask_for_a_review()
    {
        // a saved step 4 means continuing would not start a new game, until the clear below
        SaveGameManager.Save(4);
        Assert.False(SaveGameManager.continueWillStartNewGame());
        PropBase menu = null;
        string set = null;
        Game.load(l =>
        {
            menu = Game.prop(l, "prop-menu");
            GameObject s = Game.state(menu, "state-default");
            s.AddComponent<PropSaveClear>();
            // after the clear, the check sees a new game and sends the prop to the local state
            // "new"
            var check = s.AddComponent<PropSaveCheckProgression>();
            check.localOnNewGame = true;
            check.localState = "new";
            wait(s);
            GameObject n = Game.state(menu, "state-new");
            var pref = n.AddComponent<PropSetPlayerPref>();
            pref.key = "seen";
            pref.value = "yes";
            // the callback sits between setting and clearing the prefs, so it reads "yes" before
            // PropClearPrefs removes the key
            n.AddComponent<PropCallback>().onLaunch = () => set = PlayerPrefs.GetString("seen");
            n.AddComponent<PropClearPrefs>();
            n.AddComponent<PropReviewPopup>();
            wait(n);
        });
        // the review popup logs a line with the app package name; waiting on it shows the popup
        // ran
        Game.until(() => Game.logs.Exists(m => m.Contains("market://details?id=" + HomoSdkBase.appPackageName)), 10);
        Assert.True(menu.isAtState("new"));
        // the clear leaves the static furthest step at 4
        Assert.Equal(4, SaveGameManager.maxTimelineStep);
        Assert.Equal("yes", set);
        Assert.False(PlayerPrefs.HasKey("seen"));
        Game.frames(20);
        Assert.False(PlayerPrefs.HasKey("homo_ppref_review"));   // the review screen holds the chain a second
        Game.frames(15);
        Assert.Equal(1, PlayerPrefs.GetInt("homo_ppref_review"));
    }

    [Fact]
    public void J49_a_preload_of_scenes_that_are_all_loaded_already_calls_back()
    {
        chapter("level-02");
        Game.loadScenes("level-02");
        bool done = false;
        // with every scene already loaded, the callback fires before any frame passes, so done is
        // checked straight away
        SceneFetcher.get().preloadScenes(new[] { "level-02" }, () => done = true);
        Assert.True(done, "the preload never called back");
    }

    [Fact]
    public void J50_replaying_after_a_soft_clear_saves_the_step_and_keeps_the_furthest_one()
    {
        SaveGameManager.Save(4);
        SceneTimeline.timelineStep = 1;
        PropBase menu = null;
        try
        {
            Game.load(l =>
            {
                menu = Game.prop(l, "prop-menu");
                GameObject s = Game.state(menu, "state-default");
                s.AddComponent<PropSaveClear>();
                // NextStep writes 2 as the last step; the furthest stays 4 because 2 is below the
                // saved 4
                s.AddComponent<PropSaveProgression>().saveMode = PropSaveProgression.savemode.NextStep;
                s.AddComponent<PropChangeStateNext>();
                wait(Game.state(menu, "state-saved"));
            });
            Game.until(() => menu.isAtState("saved"));
            Assert.Equal(2, PlayerPrefs.GetInt("lastTimelineStep"));
            Assert.Equal(4, PlayerPrefs.GetInt("maxTimelineStep"));
            Assert.Equal(4, SaveGameManager.maxTimelineStep);
        }
        finally { SaveGameManager.ClearSave(true); }
    }
}
