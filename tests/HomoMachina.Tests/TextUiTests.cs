/*
 * Drives the text and UI modules through small levels built in code and checks what they leave on
 * screen. The tests cover language modules and the texts and positions that follow them,
 * letter-by-letter writing, carton, letter, comment and log modules, and dialogue bubbles moved on
 * by touches. They also cover UI screens, the loading screen and fader, buttons, canvases and
 * cinematic borders. Most states use two helpers: stay parks a state with PropStayActive, and then
 * chains it to a named state with PropChangeStateLocal. Expected texts are read through en, which
 * also sets the live language to English.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// [text-ui] J51-J54: language modules, text writing, dialogue bubbles, UI screens and fader
public class TextUiTests
{
    /// <summary>
    /// the touch calls below take screen points, so world points are converted through the main
    /// camera.
    /// </summary>
    static Vector2 screen(Vector2 world) => Camera.main.WorldToScreenPoint(world);
    /// <summary>
    /// tap presses 4 world units below the given point, holds for one step, then releases and steps
    /// twice more, so a touch spans about four steps.
    /// </summary>
    static void tap(Vector2 world = default) { Host.touchBegin(0, screen(world + new Vector2(0f, -4f))); Host.step(); Host.touchEnd(0); Host.step(2); }
    static T module<T>(GameObject state) where T : Component => state.AddComponent<T>();
    static void stay(GameObject state) => state.AddComponent<PropStayActive>();
    static void then(GameObject state, string next) => state.AddComponent<PropChangeStateLocal>().stateName = next;
    /// <summary>
    /// en boots and switches the live language to English on every call, so it suits only tests
    /// that expect English.
    /// </summary>
    static string en(string key) { Game.boot(); LocalizationManager.manager.setupLanguage("en"); return LocalizationManager.getContent(key); }

    [Fact]
    public void J51_language_modules_set_and_cycle_the_language_and_the_texts_follow()
    {
        PropBase lang = null;
        PropWriteText sign = null;
        Transform marker = null, atFr = null, atEn = null;
        Game.load(l =>
        {
            PropBase board = Game.prop(l, "prop-board");
            GameObject s = Game.state(board, "state-default");
            sign = module<PropWriteText>(s);
            sign.textMesh = Game.child(board.gameObject, "text").AddComponent<TextMesh>();
            sign.id = "menu-continue";
            // 99 letters per step with no wait before or after writes the whole text at once, so
            // the sign shows the full text right after each language change.
            sign.lettersBySteps = 99;
            sign.waitBeforeAfter = Vector2.zero;
            stay(s);
            marker = Game.child(Game.child(l, "holder"), "marker").transform;
            atFr = Game.child(l, "at-fr").transform; atFr.position = new Vector3(-2f, 1f, 0f);
            atEn = Game.child(l, "at-en").transform; atEn.position = new Vector3(2f, 1f, 0f);
            lang = Game.prop(l, "prop-lang");
            stay(Game.state(lang, "state-default"));
            // both states get the same trailing modules, and the test expects the fr state to end
            // in french and the next state, reached with en, to end in english.
            foreach (string name in new[] { "fr", "next" })
            {
                GameObject st = Game.state(lang, "state-" + name);
                if (name == "fr") module<PropSetLanguage>(st).language_ID = "fr"; else module<PropNextLanguage>(st);
                var pos = module<PropSetPosByLang>(st);
                pos.target = marker;
                // the marker is expected to move to the position listed for the language that is
                // set.
                pos.positions = new[] { new PropSetPosByLang.lang_obj { lang = "fr", position = atFr }, new PropSetPosByLang.lang_obj { lang = "en", position = atEn } };
                var byLang = module<PropChangeStateByLanguage>(st);
                byLang.stateName = "french";
                then(st, "english");
            }
            stay(Game.state(lang, "state-french"));
            stay(Game.state(lang, "state-english"));
        });
        // the sign must finish writing before the language changes.
        Game.until(() => sign.isModuleDone(), 30);

        lang.queueState("fr");
        Game.until(() => lang.isAtState("french"), 10);
        Assert.Equal("Continuer", sign.textMesh.text);
        Assert.Equal(atFr.position, marker.position);

        lang.queueState("next");
        Game.until(() => lang.isAtState("english"), 10);
        Assert.Equal("en", LocalizationManager.getLanguagePref());
        Assert.Equal("Continue", sign.textMesh.text);
        Assert.Equal(atEn.position, marker.position);
    }

    [Fact]
    public void J52_write_text_types_the_localised_text_letter_by_letter_and_a_touch_completes_it()
    {
        // the localised text holds literal backslash-n pairs, which the writer is expected to show
        // as line breaks.
        string full = en("dialogue-intro-02").Replace("\\n", "\n");
        PropBase panel = null;
        PropWriteText writer = null;
        Game.load(l =>
        {
            panel = Game.prop(l, "prop-panel");
            stay(Game.state(panel, "state-default"));
            GameObject s = Game.state(panel, "state-write");
            writer = module<PropWriteText>(s);
            writer.textMesh = Game.child(panel.gameObject, "text").AddComponent<TextMesh>();
            writer.id = "dialogue-intro-02";
            // the writer waits 0.1 s before writing and 10 s after, so once the text is done the
            // state holds until a touch moves it on.
            writer.waitBeforeAfter = new Vector2(0.1f, 10f);
            then(s, "read");
            stay(Game.state(panel, "state-read"));
        });
        panel.queueState("write");
        Game.frames(20);
        string typed = writer.textMesh.text;
        // after 20 frames only a few letters are out, between 2 and 8, and the full text must
        // start with them.
        Assert.InRange(typed.Length, 2, 8);
        Assert.StartsWith(typed, full);
        // the first touch completes the text but keeps the state, and the second ends the wait and
        // leads to read.
        tap();
        Assert.Equal(full, writer.textMesh.text);
        Assert.Equal("state-write", Game.stateOf(panel));
        tap();
        Game.until(() => panel.isAtState("read"), 5);
    }

    [Fact]
    public void J52_carton_random_letter_comment_and_log()
    {
        PropBase story = null, carton = null;
        TextMesh letter = null;
        GameObject comment = null;
        PropLog kept = null, dropped = null;
        Game.load(l =>
        {
            carton = Game.prop(l, "prop-carton");
            // this child TextMesh is the one PropCartonSetupText is expected to fill.
            Game.child(carton.gameObject, "text").AddComponent<TextMesh>();
            stay(Game.state(carton, "state-hide"));
            GameObject show = Game.state(carton, "state-show-click");
            // show-click waits half a second, then hides the carton again.
            module<PropWait>(show).waitingTime = 0.5f;
            then(show, "hide");
            story = Game.prop(l, "prop-story");
            stay(Game.state(story, "state-default"));
            GameObject s = Game.state(story, "state-tell");
            module<PropCartonSetupText>(s).newText = "Once upon a time";
            kept = module<PropLog>(s);
            kept.keepInBuild = true;
            kept.logContent = "told";
            then(s, "told");
            stay(Game.state(story, "state-told"));
            dropped = module<PropLog>(Game.state(story, "state-silent"));
            // RandomLetter is added while the object is inactive, and the TextMesh is read back
            // from the object, so it comes with that component.
            GameObject go = Game.child(l, "letter");
            go.SetActive(false);
            go.AddComponent<RandomLetter>().letters = new[] { "A", "B" };
            letter = go.GetComponent<TextMesh>();
            go.SetActive(true);
            comment = Game.child(l, "comment");
            comment.AddComponent<PropComment>();
        });
        Assert.Null(comment.GetComponent<PropComment>());
        // dropped is compared with == null, which under Unity's object equality is true once the
        // component has been destroyed.
        Assert.True(dropped == null, "a PropLog not kept in build stays in a build");
        Assert.Contains(letter.text, new[] { "A", "B" });

        story.queueState("tell");
        // tell fills the carton and sends it to show-click while the story stays in tell, and the
        // story only reaches told later, when the kept log line is expected.
        Game.until(() => carton.isAtState("show-click"), 5);
        Assert.Equal("Once upon a time", carton.GetComponentInChildren<TextMesh>().text);
        Assert.Equal("state-tell", Game.stateOf(story));
        Game.until(() => story.isAtState("told"), 30);
        Assert.Contains(Game.logs, g => g.Contains("on state-tell says : <b>told</b>"));
    }

    // a guide whose "talk" state holds a dialogue, and a door that opens once the dialogue is done
    static PropDialogue dialogue(string text, out PropBase guide, out PropBase door)
    {
        // English is set before load so that the bubble writes English texts.
        en("title");
        PropBase g = null, d = null;
        PropDialogue said = null;
        Game.load(l =>
        {
            g = Game.prop(l, "prop-guide");
            stay(Game.state(g, "state-default"));
            // the dialogue text holds localisation keys, one per line, and the later tests add a
            // #0.1 line as a wait.
            said = module<PropDialogue>(Game.state(g, "state-talk"));
            said.text = text;
            said.timeBetweenSteps = 0.1f;
            d = Game.prop(l, "prop-door");
            GameObject s = Game.state(d, "state-default");
            // the door's default chain waits on this dialogue and opens once it is done.
            module<PropCheckDialogue>(s).propDialogue = said;
            then(s, "open");
            stay(Game.state(d, "state-open"));
            GameObject stop = Game.state(d, "state-stop");
            module<PropStopDialogue>(stop).target = said;
            stay(stop);
        });
        // out parameters cannot be used inside the lambda, so locals are captured there and copied
        // out here.
        guide = g; door = d;
        return said;
    }

    [Fact]
    public void J53_a_dialogue_opens_its_bubble_writes_its_lines_and_closes_when_touched_through()
    {
        PropDialogue said = dialogue("dialogue-intro-01\ndialogue-intro-03", out PropBase guide, out PropBase door);
        // the bubble is a prop instance that already exists once load returns.
        PropBase bubble = said.propDialogueInstance;
        TextMesh text = bubble.GetComponentInChildren<TextMesh>();
        SpriteRenderer box = bubble.transform.Find("bulle/triangle/box").GetComponent<SpriteRenderer>();
        Game.frames(2);
        // before talk is queued, the bubble's box renderer stays off.
        Assert.False(box.enabled);

        guide.queueState("talk");
        Game.until(() => bubble.isAtState("open"), 5);
        Assert.True(box.enabled);
        // one touch takes the open bubble to text, the next completes the first line, and the next
        // two start and complete the second line.
        tap();
        Game.until(() => bubble.isAtState("text") && text.text.Length > 0, 5);
        tap();
        Assert.Equal(en("dialogue-intro-01"), text.text);
        tap();
        Game.frames(2);
        tap();
        string[] lines = text.text.Split('\n');
        Assert.True(lines.Length > 1, "the long line was not wrapped");
        // the long line is wrapped at spaces, so joining its lines with spaces gives the localised
        // text back.
        Assert.Equal(en("dialogue-intro-03"), string.Join(" ", lines));
        Assert.True(box.transform.localScale.x > 1.5f, "the bubble did not grow with its text");
        Assert.Equal(PropDialogue.steps.Text, said.step);

        // the last touch closes the bubble: the box goes off, the dialogue reaches Done and the
        // door can open.
        tap();
        Game.until(() => bubble.isAtState("done"), 30);
        Assert.False(box.enabled);
        Game.until(() => door.isAtState("open"), 5);
        Assert.Equal(PropDialogue.steps.Done, said.step);
    }

    [Fact]
    public void J53_a_screen_locks_the_bubble_stop_closes_it_and_the_killer_does_without_dialogues()
    {
        PropDialogue said = dialogue("dialogue-intro-01\n#0.1\ndialogue-intro-02", out PropBase guide, out PropBase door);
        PropBase bubble = said.propDialogueInstance;
        TextMesh text = bubble.GetComponentInChildren<TextMesh>();
        string first = en("dialogue-intro-01");
        guide.queueState("talk");
        // 150 frames allows for the bubble opening and the first line being written.
        Game.until(() => text.text == first, 150);
        UiScreensManager.get().call(UiScreensManager.Screens.home);
        tap();
        // while the home screen is open, a touch must not move the dialogue on, so after 120
        // frames the first line is still shown.
        Game.frames(120);
        Assert.Equal(first, text.text);
        UiScreensManager.get().close("ui-home");
        tap();
        // once home is closed, a touch goes past the #0.1 wait line to the next text.
        Game.until(() => text.text.StartsWith("To"), 20);

        // the door's stop state ends the dialogue and sends the bubble to done.
        door.queueState("stop");
        Game.until(() => said.step == PropDialogue.steps.Done, 30);
        Assert.True(bubble.isAtState("done"));

        // the killer is launched by hand, and the test expects it to log that it found no
        // dialogues.
        module<PropDialogsKiller>(Game.state(door, "state-kill")).callLaunch();
        Assert.Contains(Game.logs, g => g.Contains("no dialogs ??"));
    }

    [Fact]
    public void J54_a_screen_opens_and_closes_the_loading_screen_shows_and_hides_the_fader_plays()
    {
        PropBase ui = null;
        Canvas metro = null;
        Animator fader = null;
        Game.load(l =>
        {
            metro = Game.child(l, "ui-metro").AddComponent<Canvas>();
            metro.enabled = false;
            GameObject faderGo = Game.child(Game.child(l, "canvas_fader"), "fader");
            fader = faderGo.AddComponent<Animator>();
            // the controller has a speed parameter and fadedout, fadein and fadeout states, and
            // only fadein has a clip, of 0.5 s.
            fader.runtimeAnimatorController = new RuntimeAnimatorController().addParameter("speed", AnimatorControllerParameterType.Float)
                .addState("fadedout", null).addState("fadein", new AnimationClip { length = 0.5f }).addState("fadeout", null);
            // the fader module is expected to tint this Image with fadingColor.
            faderGo.AddComponent<Image>();
            ui = Game.prop(l, "prop-ui");
            stay(Game.state(ui, "state-default"));
            GameObject open = Game.state(ui, "state-open");
            module<PropShowMetro>(open);
            module<PropMoveMetro>(open).destination = new Vector3(3f, 4f, 0f);
            var visible = module<PropUiVisibility>(open);
            visible.target = metro.transform;
            visible.useMetroStaticPosition = true;
            module<PropLoadingVisibility>(open);
            var fade = module<PropUiFader>(open);
            fade.fadeIn = true;
            fade.fadingColor = Color.red;
            then(open, "closed");
            GameObject closed = Game.state(ui, "state-closed");
            module<PropShowMetro>(closed).show = false;
            module<PropLoadingVisibility>(closed).show = false;
            stay(closed);
        });
        // the loading screen is hidden first, so that the open state showing it can be seen.
        UiLoading.get().hide();
        ui.queueState("open");
        Game.until(() => fader.GetCurrentAnimatorStateInfo(0).IsName("fadein"), 5);
        Assert.True(UiScreensManager.get().isOpen(UiScreensManager.Screens.metro));
        Assert.True(metro.enabled);
        Assert.Equal(new Vector3(3f, 4f, 0f), metro.transform.position);
        Assert.True(UiLoading.get().isVisible());
        Assert.Equal(Color.red.r, fader.GetComponent<Image>().color.r);
        Assert.Equal("state-open", Game.stateOf(ui));

        Game.until(() => ui.isAtState("closed"), 30);
        // by the time the ui reaches closed, the fade-in clip has played to its end.
        Assert.True(fader.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f);
        Assert.False(UiScreensManager.get().isOpen(UiScreensManager.Screens.metro));
        Assert.False(metro.enabled);
        Assert.False(UiLoading.get().isVisible());
    }

    [Fact]
    public void J54_button_click_canvas_toggle_cinematic_borders_and_menu_icon()
    {
        PropBase panel = null, menu = null;
        Canvas canvas = null;
        BoxCollider2D hit = null;
        Animator borders = null;
        int clicks = 0;
        Game.load(l =>
        {
            canvas = Game.child(l, "canvas").AddComponent<Canvas>();
            hit = Game.child(canvas.gameObject, "button").AddComponent<BoxCollider2D>();
            Button button = hit.gameObject.AddComponent<Button>();
            button.onClick.AddListener(() => clicks++);
            borders = Game.child(l, "borders").AddComponent<Animator>();
            // the borders controller has an out bool and a single in state.
            borders.runtimeAnimatorController = new RuntimeAnimatorController().addParameter("out", AnimatorControllerParameterType.Bool).addState("in", null);
            borders.gameObject.AddComponent<CinematicBorders>();
            menu = Game.prop(l, "prop-menu-top");
            stay(Game.state(menu, "state-idle"));
            then(Game.state(menu, "state-show"), "idle");
            then(Game.state(menu, "state-hide"), "hidden");
            stay(Game.state(menu, "state-hidden"));
            panel = Game.prop(l, "prop-panel");
            stay(Game.state(panel, "state-default"));
            GameObject s = Game.state(panel, "state-press");
            // press is expected to click the button once, turn off the canvas and the button's
            // collider, set out on the borders and send the top menu to hidden.
            module<PropUiButtonClick>(s).target = button;
            module<PropUiToggleCanvas>(s).target = canvas;
            module<PropCinematicBorder>(s).action = PropCinematicBorder.Action.Show;
            module<PropMenuOptionIconToggle>(s).visible = true;
            stay(s);
            GameObject pressed = Game.state(panel, "state-pressed");
            // pressed hides the borders again, and the top menu is expected to return to idle.
            module<PropCinematicBorder>(pressed).action = PropCinematicBorder.Action.Hide;
            stay(pressed);
        });
        panel.queueState("press");
        Game.frames(3);
        Assert.Equal(1, clicks);
        Assert.False(canvas.enabled);
        Assert.False(hit.enabled);
        Assert.True(borders.GetBool("out"));
        Game.until(() => menu.isAtState("hidden"), 5);
        panel.queueState("pressed");
        Game.frames(3);
        Assert.False(borders.GetBool("out"));
        // CinematicBorders.isVisible is static and is read after the hide.
        Assert.False(CinematicBorders.isVisible);
        Game.until(() => menu.isAtState("idle"), 5);
    }

    [Fact]
    public void J53_a_wait_line_reads_its_decimal_point_under_a_comma_locale()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // fr-FR writes decimals with a comma, so the #0.1 wait line must still parse with a point,
        // and the culture is restored in finally so later tests keep their own.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
        try
        {
            PropDialogue said = dialogue("dialogue-intro-01\n#0.1\ndialogue-intro-02", out PropBase guide, out _);
            TextMesh text = said.propDialogueInstance.GetComponentInChildren<TextMesh>();
            string first = en("dialogue-intro-01");
            guide.queueState("talk");
            Game.until(() => text.text == first, 150);
            // five frames past the first line and one touch must be enough to get past the wait
            // line to the next text.
            Game.frames(5);
            tap();
            Game.until(() => text.text.StartsWith("To"), 20);
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }
}
