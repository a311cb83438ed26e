/*
 * Runs nine machine logics end to end. Each test builds its props, states and inputs in code
 * inside Game.load, then drives them with events, queued states or simulated touches, and checks
 * the prop states and values they reach. The prop helper gives every named state a 100-second
 * PropWait, so a prop stays in whatever state it is sent to until something else moves it. The go
 * and on helpers queue a state or deliver an event, then run a few frames before the asserts. The
 * touch helpers turn world points into screen points through Camera.main. The board helper builds
 * the letter panels shared by the cortex and voice tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// [machines-3] J39-J47: food, balloons, brain card, ladders, safe lock, taste, letter panels, voice decoding, level carrousel
public class Machines3Tests
{
    /// <summary>
    /// Creates a named child through Game.child and adds the component to it. It returns the
    /// component so a test can configure it in one expression.
    /// </summary>
    static T add<T>(GameObject parent, string name) where T : Component => Game.child(parent, name).AddComponent<T>();

    // a prop with states that wait, one per name
    static PropBase prop(GameObject parent, string name, params string[] states)
    {
        PropBase p = Game.prop(parent, name);
        // Each state is named "state-" plus the given name and waits 100 seconds, longer than any
        // test runs, so it never moves on by itself.
        foreach (string n in states) Game.state(p, "state-" + n).AddComponent<PropWait>().waitingTime = 100f;
        return p;
    }
    // a machine logic on a prop, as its prop sets it up
    static T logic<T>(GameObject level, string name, params string[] states) where T : MachineLogic =>
        prop(level, name, states).gameObject.AddComponent<T>();

    // the module that sends an event to logics, as levels send them; alone in a state, it then waits
    static void send(GameObject state, string eventName, MachineLogic logic)
    {
        // Adds the sending module to the given state object with exactly one target logic and
        // dontAddToProperty on. It adds no wait, so the caller decides what follows the send in
        // that state.
        var s = state.AddComponent<PropSendEventToLogics>();
        s.logics = new[] { logic };
        s.eventName = eventName;
        s.dontAddToProperty = true;
    }
    static void sender(PropBase prop, string state, string eventName, MachineLogic logic)
    {
        // Uses the same "state-" naming as prop, so callers pass bare names such as "bite".
        GameObject s = Game.state(prop, "state-" + state);
        send(s, eventName, logic);
        // The wait follows the send module in the same state, so the prop sends once and then
        // rests there.
        s.AddComponent<PropWait>().waitingTime = 100f;
    }

    /// <summary>
    /// The two frames let the queued state start its modules before the caller asserts on them.
    /// </summary>
    static void go(PropBase prop, string state) { prop.queueState(state); Game.frames(2); }
    /// <summary>
    /// Delivers the event straight to the logic with the flag true, bypassing any sending prop,
    /// then runs five frames for the state changes it triggers.
    /// </summary>
    static void on(MachineLogic logic, string e) { logic.onEvent(e, true); Game.frames(5); }
    /// <summary>
    /// Tests pass bare names here. For example, picker("fx", "success") stands for the prop built
    /// as "prop-fx", whose "state-success" J40 then expects.
    /// </summary>
    static PropStatePicker picker(string prop, string state) => new PropStatePicker { propName = prop, stateName = state };

    /// <summary>
    /// Touches are given in screen space, so every world point goes through the main camera first.
    /// </summary>
    static Vector2 screen(Vector2 world) => Camera.main.WorldToScreenPoint(world);
    /// <summary>
    /// Begins touch 0 and steps the host once. move does the same for a touch move, and release
    /// ends touch 0 and steps three times so the release is handled before the asserts.
    /// </summary>
    static void press(Vector2 world) { Host.touchBegin(0, screen(world)); Host.step(); }
    static void move(Vector2 world) { Host.touchMove(0, screen(world)); Host.step(); }
    static void release() { Host.touchEnd(0); Host.step(3); }

    // an interactor on an object of the input layer holding a box collider
    static T interactor<T>(GameObject parent, string name, Vector2 position, Vector2 size) where T : InteractorBase
    {
        GameObject go = Game.child(parent, name);
        // The box collider gets the given size and its default zero offset, so it is centred on
        // the position. A touch at a world point inside that box lands on this interactor.
        go.layer = LayerMask.NameToLayer("input");
        go.transform.position = position;
        go.AddComponent<BoxCollider2D>().size = size;
        return go.AddComponent<T>();
    }

    [Fact]
    public void J39_food_is_cut_bitten_only_where_the_canine_overlaps_it_then_chewed()
    {
        MachineLogicAliment food = null;
        PropBase canine = null;
        Transform tooth = null;
        Game.load(l =>
        {
            // The tapis machine is present alongside the food, its default state carrying a
            // procedural animation whose target list is empty.
            logic<MachineTapis>(l, "prop-tapis", "default").GetComponentInChildren<PropWait>().gameObject.AddComponent<PropProcAnimAB>().targets = new List<PropBase>();
            food = logic<MachineLogicAliment>(l, "prop-food", "default", "incisor-cut", "molar", "done");
            (food.salivas_states, food.molaireTimerNeeded) = (new Transform[0], 0.5f);
            // The food's collider, which the canine's collider is checked against when a bite
            // arrives.
            food.food_canine_collider = add<BoxCollider2D>(food.gameObject, "collider");
            canine = prop(l, "prop-canine", "default");
            // The tooth collider sits three levels down, canine_a/main/canine-collider, under the
            // canine prop.
            tooth = add<BoxCollider2D>(Game.child(Game.child(canine.gameObject, "canine_a"), "main"), "canine-collider").transform;
            // Both boxes keep the default 1x1 size, so a tooth at x 5 is far from a food collider
            // near the origin.
            tooth.position = new Vector3(5f, 0f, 0f);
            // Entering the canine's "bite" state sends "tap" to the food logic.
            sender(canine, "bite", "tap", food);
        });
        PropBase p = food.GetComponent<PropBase>();
        // "incisive" puts the food in its incisor-cut state, which the bite beside the food leaves
        // unchanged.
        on(food, "incisive");
        go(canine, "bite");                               // beside the food
        Assert.Equal("state-incisor-cut", Game.stateOf(p));
        go(canine, "default");
        // At x 0.4 a 1x1 tooth box overlapping one near the origin shares 0.6 along x, so this
        // bite counts and the food moves to molar.
        tooth.position = new Vector3(0.4f, 0f, 0f);
        go(canine, "bite");
        Assert.Equal("state-molar", Game.stateOf(p));
        Assert.False(food.isDone());
        // Sends "molaire" once per frame for twenty frames, which the test expects to cover the
        // 0.5 molaireTimerNeeded. Until then isDone stays false.
        for (int i = 0; i < 20; i++) { food.onEvent("molaire", true); Game.frames(1); }
        Assert.Equal("state-done", Game.stateOf(p));
        Assert.True(food.isDone());
    }

    [Fact]
    public void J40_two_molecules_blend_into_one_and_an_unknown_event_fails()
    {
        MachineLogicBallon ballon = null;
        var sprites = new SpriteRenderer[3];
        PropBase fx = null;
        Game.load(l =>
        {
            ballon = logic<MachineLogicBallon>(l, "prop-ballon", "default", "blend", "clear", "a-in");
            for (int i = 0; i < 3; i++) sprites[i] = add<SpriteRenderer>(ballon.gameObject, "molecule" + "ABC"[i]);
            ballon.moleculesCombineSprites = sprites;
            fx = prop(l, "prop-fx", "default", "success", "fail");
            (ballon.propBlendState, ballon.propStateClear) = (picker("ballon", "blend"), picker("ballon", "clear"));
            (ballon.propStateFxSuccess, ballon.propStateFxFail) = (picker("fx", "success"), picker("fx", "fail"));
            ballon.propretyAddPropStates.Add(new MachineLogicBallon.PropertyPropState { property = "moleculeA", propStates = { picker("ballon", "a-in") } });
        });
        PropBase p = ballon.GetComponent<PropBase>();
        ballon.addProperty("moleculeA");
        Game.frames(2);
        Assert.Equal("state-a-in", Game.stateOf(p));
        ballon.addProperty("moleculeC");
        ballon.onEvent("blend");
        Game.frames(2);
        // After "blend", the two single properties are replaced by one combined name, with the
        // letters in order A then C.
        Assert.Equal(new[] { "moleculeAC" }, ballon.getProperties());
        // Only the sprites of the blended molecules, A and C, end up enabled.
        Assert.Equal(new[] { true, false, true }, sprites.Select(r => r.enabled));
        Assert.Equal("state-blend", Game.stateOf(p));
        Assert.Equal("state-success", Game.stateOf(fx));
        // "shake" is not an event the balloon handles. Its properties collapse to "fail" and the
        // fx prop plays its fail state.
        on(ballon, "shake");
        Assert.Equal(new[] { "fail" }, ballon.getProperties());
        Assert.Equal("state-fail", Game.stateOf(fx));
    }

    [Fact]
    public void J41_a_punch_card_read_hole_by_hole_lights_the_screen_and_solves_the_symbol()
    {
        MachineLogicBrainSymbol brain = null;
        var cells = new PropBase[9];
        // The 3x3 grid is read row by row, so this symbol lights cells 0 and 2 of the top row.
        bool[] symbol = { true, false, true, false, false, false, false, false, false };
        Game.load(l =>
        {
            brain = logic<MachineLogicBrainSymbol>(l, "prop-brain", "default", "done");
            brain.symbols = new[] { new MachineLogicBrainSymbol.BrainSymbol { states = symbol } };
            brain.brainSymbol = prop(l, "prop-symbol", "default");
            brain.screen = prop(l, "prop-screen", "default");
            for (int i = 0; i < 9; i++)
            {
                // Builds three sets of nine props indexed 0 to 8: brain cells under brainSymbol,
                // and screen cells and leds under screen. Only the cells have on/off states.
                prop(brain.brainSymbol.gameObject, "prop-brain-cell-" + i, "off", "on");
                cells[i] = prop(brain.screen.gameObject, "prop-screen-cell-" + i, "off", "on");
                prop(brain.screen.gameObject, "prop-screen-led-" + i, "off");
            }
            brain.symbolValidator = prop(l, "prop-validator", "default", "bad", "good");
            brain.punchCard = prop(l, "prop-card", "default", "valid", "invalid");   // valid first: states are found by a part of their name
            for (int i = 0; i < 12; i++)   // holes at 0 and 3: cell 0 on, next, next, cell 2 on
                add<EngineRange>(Game.child(brain.punchCard.gameObject, "hole-" + i.ToString("00")), "range-hole").startAt = i == 0 || i == 3 ? 1f : 0f;
            // The screen reader gets one state per grid cell, position-0 to position-8.
            brain.screenReader = prop(l, "prop-screen-reader", Enumerable.Range(0, 9).Select(i => "position-" + i).ToArray());
            brain.cardReader = prop(l, "prop-card-reader", "reset");
            for (int i = 0; i < 12; i++)    // the reader tells each position it reaches
                sender(brain.cardReader, i == 0 ? "start" : "position-" + i.ToString("00"), "solveCardPosition", brain);
        });
        // "nextSymbol" shows symbol 0 on the brain cells, so brain-cell-2 must be on.
        on(brain, "nextSymbol");
        Assert.Equal("state-on", Game.stateOf(PropBase.getPropByName("brain-cell-2")));
        brain.onEvent("solveCard", true);
        // Reading the card takes many frames, so the test polls up to 60 frames for the brain prop
        // to reach done.
        Game.until(() => brain.GetComponent<PropBase>().isAtState("done"), 60);
        Assert.Equal("state-valid", Game.stateOf(brain.punchCard));
        Assert.Equal("state-good", Game.stateOf(brain.symbolValidator));
        // The screen ends up copying the symbol: cells 0 and 2 on, the other seven off.
        Assert.Equal(symbol.Select(b => b ? "state-on" : "state-off"), cells.Select(Game.stateOf));
    }

    [Fact]
    public void J42_a_ladder_tap_moves_the_worker_up_where_two_ladders_meet()
    {
        MachineLogicCaesarLadders caesar = null;
        var sliders = new InteractorSlider[3];
        Transform worker = null;
        Game.load(l =>
        {
            caesar = logic<MachineLogicCaesarLadders>(l, "prop-caesar", "default");
            caesar.heightProgression = add<EngineRange>(caesar.gameObject, "height");
            caesar.propWorker = prop(l, "prop-worker", "default");
            worker = Game.child(caesar.propWorker.gameObject, "worker").transform;
            for (int i = 0; i < 3; i++)
            {
                // Three ladders at y 0, 1 and 2, each with a 1x1 slider whose rung moves locally
                // from -5 to 5.
                var s = sliders[i] = interactor<InteractorSlider>(prop(l, "prop-ladder (" + i + ")", "default").gameObject, "interactor-slider", new Vector2(0f, i), Vector2.one);
                (s.target, s.startLocalPosition, s.endLocalPosition) = (Game.child(s.gameObject, "rung").transform, -5f, 5f);
            }
        });
        // At 0.3 the first rung sits at -5 + 0.3·10 = -2, and at 0.6 the second sits at 1, three
        // units apart.
        sliders[0].setProgress(0.3f, true);
        sliders[1].setProgress(0.6f, true);
        on(caesar, "tap-1");
        Assert.Equal(0, caesar.workerHeight);             // the ladders do not meet
        // At 0.28 the second rung moves to -5 + 0.28·10 = -2.2, within 0.2 of the first rung's -2,
        // and the next tap lifts the worker.
        sliders[1].setProgress(0.28f, true);
        on(caesar, "tap-1");
        Assert.Equal(1, caesar.workerHeight);
        Assert.Equal(0.5f, caesar.heightProgression.getProgress(), 2);
        Assert.Equal(-2.2f, worker.position.x, 1);        // on the second ladder's rung
    }

    // the finger circles the origin at radius 1 by steps of 30 degrees, counter-clockwise for positive turns
    static float circle(float fromDeg, float turns)
    {
        // Twelve 30° steps make one turn, so the step count is round(|turns|·12). For example,
        // -1.1 turns gives 13 steps and ends at -390°.
        int steps = Mathf.RoundToInt(Mathf.Abs(turns) * 12);
        float a = fromDeg;
        for (int k = 0; k < steps; k++)
        {
            a += Mathf.Sign(turns) * 30f;
            // Each step moves touch 0 to the point at that angle on the unit circle around the
            // origin.
            move(new Vector2(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad)));
        }
        // Returns the last angle so a following call carries on from where the finger is. In J43,
        // 1.1 turns end at 390°, and the next -2.2 turns (26 steps) end at 390 - 780 = -390°.
        return a;
    }

    [Fact]
    public void J43_the_lock_opens_after_its_turns_in_order_and_faults_on_a_wrong_way()
    {
        SafeLockLogic safe = null;
        Game.load(l =>
        {
            safe = logic<SafeLockLogic>(l, "prop-safe", "closed", "fault");   // not "default": it holds "fault"
            (safe.turnSteps, safe._range) = (new[] { 1, -2 }, add<EngineRange>(safe.gameObject, "progress"));
            // The 4x4 dial box centred on the origin covers the whole unit circle that circle
            // draws.
            safe._input = interactor<InteractorRotation>(safe.gameObject, "dial", Vector2.zero, new Vector2(4f, 4f));
        });
        // The press is at angle 0, which is where circle(0f, …) starts.
        press(Vector2.right);
        // The finger turns clockwise first while turnSteps begins with +1, so the lock faults.
        circle(0f, -1.1f);
        release();
        Assert.Equal("state-fault", Game.stateOf(safe.GetComponent<PropBase>()));

        // "reset" takes the lock out of fault before the second attempt, which starts with a fresh
        // press.
        safe.onEvent("reset", true);
        press(Vector2.right);
        float at = circle(0f, 1.1f);
        Assert.False(safe.isDone());
        // After the first required step alone, the lock is not done but its range has passed 0.4.
        Assert.True(safe._range.getProgress() > 0.4f);
        // The second step, -2, is turned clockwise from the angle where the first one ended.
        circle(at, -2.2f);
        release();
        Assert.True(safe.isDone());
    }

    [Fact]
    public void J44_a_treadmill_rolled_to_its_recipe_notch_finds_the_recipe()
    {
        TasteLogic taste = null;
        PropBase inputs = null, recette = null;
        Game.load(l =>
        {
            inputs = prop(l, "prop-inputs", "default", "found");
            for (int i = 0; i < 2; i++)
            {
                // Two treadmills at x 0 and x 3, each a tall 2x8 box, looping, with notches at
                // every quarter.
                var m = interactor<InteractorTreadmill>(inputs.gameObject, "input-" + i, new Vector2(i * 3f, 0f), new Vector2(2f, 8f));
                (m.loop, m.multiplierMovement, m.notches) = (true, 0.05f, new[] { 0f, 0.25f, 0.5f, 0.75f });
            }
            taste = logic<TasteLogic>(l, "prop-taste", "default");
            (recette = prop(l, "prop-recette-0", "default")).gameObject.AddComponent<EngineRange>();
            // Recipe 0 asks mill 0 to rest on notch index 2, whose value in the notches array is
            // 0.5.
            recette.gameObject.AddComponent<TasteRecette>().datas = new[] { new TasteAtlasMillData { millIdx = 0, notchIndex = 2 } };
            prop(l, "prop-lightbulb-0", "light-off", "light-on", "blink-slow", "blink-fast", "blink-wrong");
        });
        press(new Vector2(0f, 0f));                       // the finger rolls the first treadmill near its half and leaves it
        // Drags the finger up in five steps of 0.3, 1.5 units in all, over the first treadmill,
        // with multiplierMovement 0.05.
        for (int i = 1; i <= 5; i++) move(new Vector2(0f, i * 0.3f));
        release();
        // Right after release the recipe's own range is still near zero, before the treadmill
        // settles.
        Assert.InRange(recette.GetComponent<EngineRange>().getProgress(), 0f, 0.1f);
        Game.until(() => taste.isDone(), 120);            // snapped on the notch: the recipe is found
        // The first treadmill ends exactly on notch 0.5, the recipe's notch index 2.
        Assert.Equal(0.5f, inputs.GetComponentInChildren<InteractorTreadmill>().getProgress());
        Game.frames(3);                                   // and its light stays on
        // Checks the bulb on each of ten frames, so a bulb that blinks or turns off after the
        // recipe is found fails the test.
        for (int i = 0; i < 10; i++, Game.frames(1)) Assert.Equal("state-light-on", Game.stateOf(PropBase.getPropByName("lightbulb-0")));
        Assert.Equal("state-found", Game.stateOf(inputs));
    }

    // a train station board: "panels" of letter props (a text; states idle, anim telling its panel it is over, shown)
    // and, for the cortex, "overlays" (4 link sprites under "letter-layer", valid and error backgrounds)
    static T board<T>(GameObject level, int count, List<TextMesh> texts, List<PanelCortex> overlays = null) where T : MachinePanels
    {
        // The board prop has only the idle state, and the logic of type T sits on it.
        T b = logic<T>(level, "prop-board", "idle");
        GameObject panels = Game.child(b.gameObject, "panels"), carry = Game.child(b.gameObject, "overlays");
        for (int i = 0; i < count; i++)
        {
            // Panels are named prop-panel-1 up to count, in order under the "panels" child.
            PropBase p = prop(panels, "prop-panel-" + (i + 1), "idle");
            texts.Add(add<TextMesh>(p.gameObject, "text"));
            GameObject anim = Game.state(p, "state-anim");
            // The anim state sends "anim-done" to the panel's own PanelTrainStation, then
            // PropChangeStateNext moves it on to state-shown, created right after it, which waits.
            send(anim, "anim-done", p.gameObject.AddComponent<PanelTrainStation>());
            anim.AddComponent<PropChangeStateNext>();
            Game.state(p, "state-shown").AddComponent<PropWait>().waitingTime = 100f;
            // The voice board passes no overlay list, so its panels get letter props only.
            if (overlays == null) continue;
            GameObject o = Game.child(carry, "overlay-" + i), layer = Game.child(o, "letter-layer");
            // The first four sprites go under letter-layer. The two names starting with "../" go
            // on the overlay itself, and TrimStart strips the dots and slash, leaving
            // "background-valid" and "background-error".
            foreach (string n in new[] { "rconn", "lconn", "lend", "rend", "../background-valid", "../background-error" })
                add<SpriteRenderer>(n.StartsWith("..") ? o : layer, n.TrimStart('.', '/'));
            overlays.Add(o.AddComponent<PanelCortex>());
        }
        return b;
    }

    /// <summary>
    /// Joins every panel's text in order and drops trailing blanks, so unused panels at the end of
    /// the board do not change the string.
    /// </summary>
    static string shown(List<TextMesh> texts) => string.Concat(texts.Select(t => t.text)).TrimEnd();

    [Fact]
    public void J45_syllables_put_in_slots_show_on_the_letter_panels_marked_valid_where_they_link()
    {
        MachineCortexPanels panels = null;
        MachineLogicCortex cortex = null;
        var texts = new List<TextMesh>();
        var overlays = new List<PanelCortex>();
        Game.load(l =>
        {
            add<CortexAtlas>(l, "cortex-atlas").contentID = "cortex-01";   // not "atlas": SpriteManager takes that one
            cortex = logic<MachineLogicCortex>(l, "prop-cortex", "idle");
            // Four slots for syllables. The twelve panels built next leave room for the phrase to
            // be spelled out letter by letter.
            cortex.slotCount = 4;
            panels = board<MachineCortexPanels>(l, 12, texts, overlays);
        });
        string[] words = LocalizationManager.getContent("cortex-01").Split(' ');   // "JE PEN-SE": one syllable, then two
        // last is the second syllable of the second word. phrase is the sentence as the panels
        // should finally spell it, both words with one space between and the hyphens removed.
        string last = words[1].Split('-')[1], phrase = words[0] + " " + words[1].Replace("-", "");

        // After this one put, the board's phrase is a blank panel followed by last.
        on(cortex, "put;0;2");
        Assert.Equal(" " + last, panels.phrase);         // not the first syllable: an empty panel before it
        Assert.Equal(last, shown(texts).Trim());
        Assert.False(overlays[1].isValid());
        // Fills the remaining slots in an order that places the last syllable before the middle
        // one.
        foreach (string e in new[] { "put;0;0", "put;1;2", "put;3;1" }) on(cortex, e);
        Assert.False(cortex.isDone());                    // the last syllable before the middle one: wrong links
        // The overlay at words[0].Length + 1 is the first letter of the second word, the one right
        // after the space.
        Assert.False(overlays[words[0].Length + 1].isValid());
        on(cortex, "put;1;1");                            // swapped with the slot it came from
        Assert.Equal(phrase, panels.phrase);
        Assert.Equal(phrase, shown(texts));
        // Every overlay under the phrase, including the one under the space, must be valid.
        Assert.True(overlays.Take(phrase.Length).All(o => o.isValid()));
        Assert.True(overlays[words[0].Length + 1].lend.enabled);   // the second word starts after the space
        Assert.True(cortex.isDone());
    }

    [Fact]
    public void J46_keys_pressed_on_the_voice_keyboard_decode_its_phrase_letter_by_letter()
    {
        VoiceLogic voice = null;
        var texts = new List<TextMesh>();
        string phrase = LocalizationManager.getContent("voice-01"), next = LocalizationManager.getContent("voice-02");
        string letters = new string(phrase.Distinct().ToArray()) + "Z";   // Z: not in the phrase
        Game.load(l =>
        {
            PropBase p = prop(l, "prop-voice", "level1", "level2", "done");
            VoiceAtlas atlas = p.gameObject.AddComponent<VoiceAtlas>();
            (voice = p.gameObject.AddComponent<VoiceLogic>())._atlas = atlas;
            // Three phrase ids, of which the test decodes the first and then sees the second
            // arrive.
            voice._atlas.contentID = new[] { "voice-01", "voice-02", "voice-03" };
            voice._atlas.rangeCompletion = add<EngineRange>(voice.gameObject, "completion");
            voice._panel = board<MachinePanels>(l, 8, texts);
            voice.propVoiceLogicToggle = prop(l, "prop-toggle", "wait");
            // One prop serves both as validation and error feedback.
            voice.propValidationFeedback = voice.propErrorFeedback = prop(l, "prop-feedback", "idle", "animation");
            GameObject prefabs = Game.child(l, "prefabs"), keyboard = Game.child(l, "keyboard");
            prefabs.SetActive(false);                     // the key that the keyboard copies, out of play
            PropBase key = logic<VoiceKeyLogic>(prefabs, "prop-key", "idle").GetComponent<PropBase>();
            voice.keyCarry = keyboard.transform;
            // One lookup entry per keyboard letter, each given only its letter and no sprite.
            keyboard.AddComponent<VoiceKeyLookupSprite>().letterSprites = letters.Select(c => new VoiceKeyLookupSprite.LookupLetterSprite { letter = c.ToString() }).ToArray();
            for (int i = 0; i < letters.Length; i++)
            {
                GameObject k = Game.child(keyboard, "key-" + i);
                k.SetActive(false);                       // set up before it wakes and copies its key
                var copy = k.AddComponent<VoiceKeyCopy>();
                (copy.propRef, copy.letter, copy.spriteRenderer) = (key, letters[i].ToString(), add<SpriteRenderer>(k, "pipe-tile-01"));
                k.SetActive(true);
            }
        });
        // FindObjectsOfType skips inactive objects, so the prefab key is never found. Only the
        // copies on the keyboard answer, one per letter.
        void key(char c) => on(Object.FindObjectsOfType<VoiceKeyLogic>().First(k => k.letter == c.ToString()), "press");

        // "refresh" shows the phrase hidden: as many characters as the phrase, with its first
        // letter not among them.
        on(voice, "refresh");
        Assert.Equal(phrase.Length, shown(texts).Length);
        Assert.DoesNotContain(phrase[0], shown(texts));
        key(phrase[0]);
        Assert.Equal(phrase[0], shown(texts)[0]);
        key('Z');                                         // not in the phrase: all hidden again
        Assert.DoesNotContain(phrase[0], voice._panel.phrase);
        // Presses each letter of the phrase once, in order of first appearance, which reveals the
        // whole phrase.
        foreach (char c in letters.TrimEnd('Z')) key(c);
        Assert.Equal(phrase, shown(texts));
        Game.until(() => voice.GetComponent<PropBase>().isAtState("level2"), 90);   // decoded: the next phrase comes, hidden
        Game.frames(5);
        // The second phrase appears hidden but with its full length.
        Assert.Equal(next.Length, voice._panel.phrase.Length);
    }

    [Fact]
    public void J47_the_carrousel_scrolled_to_the_next_room_lays_out_the_room_after_it()
    {
        MachineCarrousel carrousel = null;
        var sprites = new Sprite[3];
        Game.load(l =>
        {
            // The rooms root is created at scene level, outside the level object.
            new GameObject("(props-rooms)");
            GameObject prefabs = Game.child(l, "prefabs");
            prefabs.SetActive(false);                     // the prop the rooms copy, out of play
            PropBase prefab = prop(prefabs, "prop-object", "idle");
            prefab.gameObject.AddComponent<PropSymbolSprite>();
            add<SpriteRenderer>(prefab.gameObject, "visual");
            var data = ScriptableObject.CreateInstance<ScriptableCarrouselData>();
            data.rooms = new CarrouselRoom[3];
            for (int r = 0; r < 3; r++)                   // a room's data taken from its layout
            {
                // Room r's static sits at local (r + 1, 2) under prefabs, and setupBasic below
                // takes the room's data from that transform.
                var s = add<SpriteRenderer>(prefabs, "static");
                s.sprite = sprites[r] = new Sprite();
                s.transform.localPosition = new Vector3(r + 1f, 2f, 0f);
                data.rooms[r] = new CarrouselRoom { statics = new[] { (CarrouselStatic)new CarrouselStatic().setupBasic(s.transform) }, items = new CarrouselItem[0] };
            }
            carrousel = logic<MachineCarrousel>(l, "prop-carrousel", "idle");
            (carrousel.data, carrousel.prefab_static, carrousel.prefab_item) = (data, prefab, prefab);
            carrousel.scroller = interactor<InteractorScroll>(carrousel.gameObject, "scroller", Vector2.zero, new Vector2(6f, 10f));
        });
        // Finds the visible prop showing the room's sprite and returns its x, or NaN when the room
        // is not laid out.
        float x(int room) => Object.FindObjectsOfType<PropSymbolSprite>()
            .FirstOrDefault(p => p.isVisible() && p.getRenderByName("visual").sprite == sprites[room])?.transform.position.x ?? float.NaN;

        // Before scrolling, room i's static is expected at 15·i + (i + 1): room 0 at 1, room 1 at
        // 17. Room 2 is not laid out yet.
        Assert.Equal(new[] { 1f, 17f, float.NaN }, new[] { x(0), x(1), x(2) });   // rooms 0 and 1 laid out side by side
        press(new Vector2(2.5f, 0f));
        // Drags 5 units to the left in ten steps of 0.5, across the 6x10 scroller.
        for (int i = 1; i <= 10; i++) move(new Vector2(2.5f - i * 0.5f, 0f));
        release();
        Assert.Equal(1, carrousel.refIndex);
        // The expected positions are offsets from -refPosition: room 0 at +1, and room 2 at +2·15
        // + 3 = +33.
        float at = -carrousel.refPosition;
        Assert.InRange(at, -20f, -15f);
        Assert.Equal(at + 1f, x(0), 2);
        Assert.Equal(at + 33f, x(2), 2);                  // room 2 laid out after room 1
    }

    [Fact]
    public void a_carrousel_of_one_room_lays_it_out_and_holds_it_when_scrolled()
    {
        MachineCarrousel carrousel = null;
        Sprite sprite = new Sprite();
        Game.load(l =>
        {
            new GameObject("(props-rooms)");
            GameObject prefabs = Game.child(l, "prefabs");
            prefabs.SetActive(false);
            PropBase prefab = prop(prefabs, "prop-object", "idle");
            add<SpriteRenderer>(prefab.gameObject, "visual");
            var s = add<SpriteRenderer>(prefabs, "static");
            (s.sprite, s.transform.localPosition) = (sprite, new Vector3(1f, 2f, 0f));
            var data = ScriptableObject.CreateInstance<ScriptableCarrouselData>();
            data.rooms = new[] { new CarrouselRoom { statics = new[] { (CarrouselStatic)new CarrouselStatic().setupBasic(s.transform) }, items = new CarrouselItem[0] } };
            carrousel = logic<MachineCarrousel>(l, "prop-carrousel", "idle");
            (carrousel.data, carrousel.prefab_static, carrousel.prefab_item) = (data, prefab, prefab);
            carrousel.scroller = interactor<InteractorScroll>(carrousel.gameObject, "scroller", Vector2.zero, new Vector2(6f, 10f));
        });
        PropSymbolSprite shown() => Object.FindObjectsOfType<PropSymbolSprite>().Single(p => p.isVisible() && p.getRenderByName("visual").sprite == sprite);
        Assert.Equal("state-idle", Game.stateOf(carrousel.GetComponent<PropBase>()));   // the level's setup went through
        Assert.Equal(1f, shown().transform.position.x);
        press(new Vector2(2.5f, 0f));
        for (int i = 1; i <= 10; i++) move(new Vector2(2.5f - i * 0.5f, 0f));
        release();
        // With a single room, the same 5-unit drag leaves refPosition at 0, and the static stays
        // at x 1.
        Assert.Equal(0f, carrousel.refPosition);
        Assert.Equal(1f, shown().transform.position.x);
    }
}
