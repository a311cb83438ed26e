/*
 * tests of the debug tools: the log category filter and console, the info bar, debug layers opened
 * by tapping screen points in a set order, and IMGUI windows and an inspector. tap sends taps as
 * fractions of the screen. GUI controls are hit by press, which also sends a touch, or by click,
 * which sends only the GUI click; both take pixel positions with the origin at the top left. Tests
 * check what was drawn through Host.guiTexts and Host.glVertices and how the objects the tools
 * change end up. Tests that change shared settings, such as the log filter file or the timeline
 * step, put them back at their end.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// [debug] J65-J67: log categories into the console, debug layers opened by tapped screen points, debug windows over their targets
public class DebugTests
{
    /// <summary>
    /// the layer index the interactor helper puts its states on
    /// </summary>
    static readonly int inputLayer = LayerMask.NameToLayer("input");

    // a tap at a normalised screen point (0..1 from the bottom left), as the debug layers read them
    static void tap(float x, float y)
    {
        // the fractions become screen pixels: (0, 0) is the bottom left and (1, 1) the top right
        Host.touchBegin(0, new Vector2(x * Screen.width, y * Screen.height));
        // one step while the touch is held and one after its release, so both the touch and its
        // end are seen
        Host.step();
        Host.touchEnd(0);
        Host.step();
    }

    // a finger tapping a control of the IMGUI (top left origin), as a device clicks it
    static void press(float x, float y)
    {
        // IMGUI y grows downwards and touch y grows upwards, so the touch goes at Screen.height -
        // y to land on the same spot as the GUI click
        Host.touchBegin(0, new Vector2(x, Screen.height - y));
        Host.clickGui(new Vector2(x, y));
        Host.step();
        Host.touchEnd(0);
        Host.step();
    }

    static void click(float x, float y)
    {
        // a GUI click alone, which adds no touch for the debug layers to read
        Host.clickGui(new Vector2(x, y));
        Host.step();
    }

    /// <summary>
    /// true when any text drawn by the GUI contains the given text
    /// </summary>
    static bool shown(string text) => Host.guiTexts.Any(t => t.Contains(text));

    static T interactor<T>(GameObject level, string name, Vector2 position) where T : InteractorBase
    {
        // the interactor sits on the default state of a new prop, on the input layer, with a box
        // collider at the given world point for the tests to tap
        GameObject state = Game.state(Game.prop(level, name), "state-default");
        state.layer = inputLayer;
        state.transform.position = position;
        state.AddComponent<BoxCollider2D>();
        return state.AddComponent<T>();
    }

    static Vector2 normalised(Vector2 world)
    {
        // world to pixels through the main camera, then divided by the screen size into the
        // fractions tap takes; the z of the Vector2 is 0
        Vector3 s = Camera.main.WorldToScreenPoint(world);
        return new Vector2(s.x / Screen.width, s.y / Screen.height);
    }

    [Fact]
    public void J65_a_log_category_kept_by_the_filter_reaches_the_console_and_the_others_are_dropped()
    {
        // the filter file lives under persistentDataPath, which may not exist yet
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllLines(DebugManager.LOG_CAT_FILTER_FILE_PATH, new[] { "prop" });
        // reread after the write, so the filter in use is the one holding only the prop category
        DebugManager.initLogCat();
        DebugManager.USE_LOGS = true;
        try
        {
            Game.load(l => Game.state(Game.prop(l, "prop-logged"), "state-default").AddComponent<PropWait>().waitingTime = 10f);
            // prop logs carry the _prop_ marker and pass the filter, while engine logs carry
            // _engineo_ and are dropped
            Assert.Contains(Game.logs, s => s.Contains("_prop_") && s.Contains("launching prop module"));
            Assert.DoesNotContain(Game.logs, s => s.Contains("_engineo_"));

            DebugManager.get().show();
            Game.frames(1);
            // the console lists the prop category and none for the engine
            Assert.True(shown("| prop (") && !shown("engineo"));
            Assert.True(shown("launching prop module"));
            Assert.Contains(Host.guiTexts, t => t.Contains("[memory]") && t.Contains(" MB"));
        }
        finally
        {
            // the file is deleted before initLogCat, so the reread finds no filter and later tests
            // log every category
            DebugManager.get().hide();
            DebugManager.USE_LOGS = false;
            File.Delete(DebugManager.LOG_CAT_FILTER_FILE_PATH);
            DebugManager.initLogCat();
        }
    }

    [Fact]
    public void J65_the_info_bar_takes_messages_once_its_key_shows_it_and_hides_them_after_two_seconds()
    {
        DebugInfoDisplay info = null;
        Text text = null;
        Game.load(l =>
        {
            GameObject bar = Game.child(l, "debug-bar");
            info = bar.AddComponent<DebugInfoDisplay>();
            Game.child(bar, "background").AddComponent<Image>();
            text = Game.child(bar, "text").AddComponent<Text>();
        });
        // a message sent before the bar is shown is lost, so the text stays empty
        DebugInfoDisplay.callDebug("dropped");
        Assert.Equal(string.Empty, text.text);

        // the key is held for one frame and released for one, a full press of H that shows the bar
        Host.key(KeyCode.H, true);
        Game.frames(1);
        Host.key(KeyCode.H, false);
        Game.frames(1);
        Assert.True(info.showDebug);

        DebugInfoDisplay.callDebug("hello");
        Game.frames(1);
        Assert.Equal("hello", text.text);
        Assert.True(text.enabled);
        // 65 frames take the message past its two seconds, and the text is turned off
        Game.frames(65);
        Assert.False(text.enabled);
    }

    [Fact]
    public void J66_tapping_the_prop_list_sequence_lists_the_props_with_their_states()
    {
        Game.load(l =>
        {
            Game.state(Game.prop(l, "prop-door"), "state-default").AddComponent<PropWait>().waitingTime = 10f;
            Game.state(Game.prop(l, "prop-lamp"), "state-default").AddComponent<PropWait>().waitingTime = 10f;
            Game.child(l, "debug-props").AddComponent<DebugLayerPropBase>();
        });
        // bottom middle, then the right edge: the stray tap breaks the sequence, so the bottom
        // left tap after it opens nothing
        tap(.5f, 0f);
        tap(1f, .5f); // a tap away from the sequence starts it over
        tap(0f, 0f);
        Assert.False(shown("prop-door"));

        // bottom middle then bottom left, with nothing between them, opens the prop list
        tap(.5f, 0f);
        tap(0f, 0f);
        Assert.True(shown("DebugLayerPropBase"));
        // each entry joins the prop, its state and the module with dots
        Assert.Contains("prop-door.state-default.PropWait", Host.guiTexts);
        Assert.Contains("prop-lamp.state-default.PropWait", Host.guiTexts);

        // the same sequence closes the list again
        tap(.5f, 0f);
        tap(0f, 0f);
        Assert.False(shown("prop-door"));
    }

    [Fact]
    public void J66_the_menu_layer_creates_the_chosen_object_where_the_next_tap_lands()
    {
        Game.load(l => Game.child(l, "debug-menu").AddComponent<DebugLayerMenu>());
        // two taps at the top right open the menu layer
        tap(1f, 1f);
        tap(1f, 1f);
        Assert.True(shown("dLayer-menu") && shown("flick"));

        press(100f, 130f); // the first button, "touch"; the release of its own tap is not a position
        Assert.True(shown("select position for new object"));
        // the tap after the choice sets where the object goes, a quarter across and three quarters
        // up
        tap(.25f, .75f);

        GameObject created = GameObject.Find("(touch-object)(Clone)");
        Assert.NotNull(created.GetComponent<InteractorButton>());
        // the screen point as a world point with z set to 0, where the new object must sit
        Vector3 expected = Camera.main.ScreenToWorldPoint(new Vector3(.25f * Screen.width, .75f * Screen.height, 0f));
        Assert.Equal(new Vector3(expected.x, expected.y, 0f), created.transform.position);
        Assert.False(shown("select position"));
        Object.Destroy(created);

        press(100f, 350f); // "drag": the object created drags itself once the next scene load sets it up
        tap(.5f, .5f);
        Transform drag = GameObject.Find("(drag-object)(Clone)").transform;
        // the drag object sets itself up on the next scene load, so a scene is registered and
        // loaded here
        Host.registerScene("debug-next", () => new GameObject("(next)"));
        Game.loadScenes("debug-next");
        Vector2 at = drag.position;
        Game.press(at);
        // pressing on the object and moving 1 right and 2 up over 2 steps must carry it along
        Game.move(at + new Vector2(1f, 2f), 2);
        Game.release();
        Assert.True(Vector2.Distance(at + new Vector2(1f, 2f), drag.position) < .01f, "not dragged: " + drag.position);
        Object.Destroy(drag.gameObject);
        // the added scene is taken out so later tests start without it
        SceneFetcher.get().removeScenes(new[] { "debug-next" });
    }

    [Fact]
    public void J66_the_scene_switch_layer_lists_the_levels_and_loads_the_scene_clicked()
    {
        Game.boot();
        Host.registerScene("level-91", () => new GameObject("(level-91)"), "chapter-91");
        // kept so it can be set back at the end
        int step = SceneTimeline.timelineStep;
        Game.load(l => Game.child(l, "debug-scenes").AddComponent<DebugLayerSceneSwitch>());
        // two taps at the bottom left open the list of chapters and levels
        tap(0f, 0f);
        tap(0f, 0f);
        Assert.Contains("chapter-91", Host.guiTexts);
        Assert.Contains("level-91", Host.guiTexts);

        click(100f, 460f); // the first scene of the first level
        // the wait ends once the scene clicked has loaded; the list has closed by then
        Game.until(() => SceneFetcher.isSceneLoadedByName("level-91"));
        Assert.NotNull(GameObject.Find("(level-91)"));
        Assert.False(shown("chapter-91"));

        // the loaded scene, the timeline step and the loading screen are all put back for later
        // tests
        SceneFetcher.get().removeScenes(new[] { "level-91" });
        Game.frames(5);
        SceneTimeline.timelineStep = step;
        UiLoading.get().hide();
    }

    [Fact]
    public void J66_the_collision_layer_outlines_the_colliders_and_the_memory_layer_lists_the_textures()
    {
        Game.load(l =>
        {
            GameObject box = Game.child(l, "box");
            box.transform.position = new Vector3(2f, 1f, 0f);
            box.AddComponent<BoxCollider2D>().size = new Vector2(2f, 1f);
            GameObject pic = Game.child(l, "picture");
            // a 64 x 32 sprite for the memory layer to report
            pic.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(64, 32), new Rect(0, 0, 64, 32), Vector2.zero);
            Game.child(l, "debug-collision").AddComponent<DebugLayerCollision>();
            Game.child(l, "debug-memory").AddComponent<DebugLayerMemory>();
        });
        // bottom left then bottom middle turns the collision outlines on
        tap(0f, 0f);
        tap(.5f, 0f);
        // the 2 x 1 box at (2, 1) spans (1, 0.5) to (3, 1.5); 8 vertices are its 4 edges at 2 ends
        // each, and two opposite corners are checked
        Assert.Equal(8, Host.glVertices.Count);
        Assert.Contains(new Vector3(3f, 1.5f, 0f), Host.glVertices);
        Assert.Contains(new Vector3(1f, .5f, 0f), Host.glVertices);

        tap(.5f, 0f); // the second tap of the memory sequence
        Assert.True(shown("dLayer-memory") && shown("refresh"));
        click(100f, 130f);
        // the 2048 in the line is 64 x 32
        Assert.Contains(Game.logs, s => s.Contains("picture : (level) :  sprite 64 x 32 , 2048"));
        Assert.Contains(Game.logs, s => s.Contains("total memory : "));

        // the collision sequence again turns the outlines off, so nothing is drawn
        tap(0f, 0f);
        tap(.5f, 0f);
        Assert.Empty(Host.glVertices);
    }

    [Fact]
    public void J67_a_settings_window_opened_from_the_tweak_layer_sets_its_interactor()
    {
        InteractorButton button = null;
        Game.load(l =>
        {
            button = interactor<InteractorButton>(l, "prop-button", new Vector2(1f, 2f));
            Game.child(l, "debug-tweak").AddComponent<DebugLayerTweak>();
        });
        // bottom left then top right opens the tweak layer, and the tap on the button then opens
        // its settings window
        tap(0f, 0f);
        tap(1f, 1f);
        // the screen point of the button at (1, 2), so the tap lands on its collider
        Vector2 at = normalised(new Vector2(1f, 2f));
        tap(at.x, at.y);
        Game.frames(1);
        Assert.NotNull(button.GetComponent<DebugSettingsTouch>());
        Assert.True(shown("touch-state-default") && shown("timerToCompletion = 1000"));

        click(310f, 80f); // the middle of the slider of the first row
        Assert.Equal(50f, button.variationSpeed);

        // the layer sequence again closes the window and removes its component
        tap(0f, 0f);
        tap(1f, 1f);
        Assert.Null(button.GetComponent<DebugSettingsTouch>());
    }

    [Fact]
    public void J67_the_flick_window_takes_the_direction_from_the_tap_after_its_own()
    {
        InteractorFlick flick = null;
        Game.load(l =>
        {
            flick = interactor<InteractorFlick>(l, "prop-flick", new Vector2(-1f, 0f));
            Game.child(l, "debug-tweak").AddComponent<DebugLayerTweak>();
        });
        tap(0f, 0f);
        tap(1f, 1f);
        Vector2 at = normalised(new Vector2(-1f, 0f));
        tap(at.x, at.y);
        Game.frames(1);
        Assert.True(shown("flick-state-default") && shown("edit direction ? "));

        press(300f, 180f); // the toggle of the sixth row, "edit direction"
        Assert.True(shown("waiting for input"));
        // from the screen centre at (0.5, 0.5) to (0.5, 1) is straight up, the unit vector (0, 1,
        // 0)
        tap(.5f, 1f); // straight up from the centre of the screen
        Assert.Equal(new Vector3(0f, 1f, 0f), flick.flickDirection);
        Assert.False(shown("waiting for input"));
    }

    [Fact]
    public void J67_the_runtime_inspector_unfolds_its_object_and_a_key_toggles_an_object()
    {
        GameObject target = null;
        GameObject lamp = null;
        PropWait wait = null;
        Game.load(l =>
        {
            target = Game.child(l, "inspected");
            target.AddComponent<BoxCollider2D>();
            wait = target.AddComponent<PropWait>();
            wait.waitingTime = 2.5f;
            Game.child(l, "inspector").AddComponent<RuntimeInspector>().selectedObject = target;
            lamp = Game.child(l, "lamp");
            Game.child(l, "toggler").AddComponent<ToggleGameObject>().obj = lamp;
        });
        Game.frames(1);
        Assert.Contains("inspected", Host.guiTexts);
        Assert.DoesNotContain("BoxCollider2D", Host.guiTexts);
        // a click on the object's row unfolds it into its components
        click(10f, 10f);
        Game.frames(1);
        Assert.Contains("BoxCollider2D", Host.guiTexts);
        click(30f, 70f); // the fourth row, PropWait: its rows waitingTime (a slider from -1000 to 1000) and startChildOnLaunch (a toggle)
        click(245f, 90f); // a quarter into the slider, after the indent, the name (10 pixels a letter), a gap and the value
        // the slider runs from -1000 to 1000, so a quarter along gives -1000 + 0.25 x 2000 = -500
        Assert.Equal(-500f, wait.waitingTime);
        // the toggle on the row below sets startChildOnLaunch
        click(400f, 110f);
        Assert.True(wait.startChildOnLaunch);

        // a full press of P toggles the lamp, which started active
        Host.key(KeyCode.P, true);
        Game.frames(1);
        Host.key(KeyCode.P, false);
        Game.frames(1);
        Assert.False(lamp.activeSelf);
    }

    [Fact]
    public void J67_the_runtime_inspector_shows_the_public_properties_of_the_components_it_unfolds()
    {
        Game.load(l =>
        {
            GameObject target = Game.child(l, "inspected");
            target.AddComponent<AudioSource>();
            target.AddComponent<Animation>();
            Game.child(l, "inspector").AddComponent<RuntimeInspector>().selectedObject = target;
        });
        click(10f, 10f);
        click(30f, 70f); // the fourth row, Animation (a property by name)
        click(30f, 50f); // the third row, AudioSource (isPlaying and time only read)
        Game.frames(1);
        Assert.Contains("isPlaying", Host.guiTexts);
        // clip must come after the Animation row, as one of its properties
        Assert.Contains("clip", Host.guiTexts.Skip(Host.guiTexts.ToList().IndexOf("Animation")));
        // reading the properties of these components must not log an exception
        Assert.DoesNotContain(Game.logs, m => m.StartsWith("Exception"));
    }
}
