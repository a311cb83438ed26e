using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// [machines-3] J39-J47: food, balloons, brain card, ladders, safe lock, taste, letter panels, voice decoding, level carrousel
public class Machines3Tests : System.IDisposable
{
    public void Dispose() { foreach (var g in Game.logs) if (g.StartsWith("Error") || g.StartsWith("Exception") || g.StartsWith("Warning")) System.Console.WriteLine("LOG " + g); }
    // states that wait, one per name, on the prop
    static void states(PropBase prop, params string[] names)
    {
        foreach (string n in names) Game.state(prop, "state-" + n).AddComponent<PropWait>().waitingTime = 100f;
    }

    // a state that sends an event to logics, then waits
    static void sender(PropBase prop, string state, string eventName, params MachineLogic[] logics)
    {
        GameObject s = Game.state(prop, "state-" + state);
        var send = s.AddComponent<PropSendEventToLogics>();
        send.logics = logics;
        send.eventName = eventName;
        send.dontAddToProperty = true;
        s.AddComponent<PropWait>().waitingTime = 100f;
    }

    static void go(PropBase prop, string state) { prop.queueState(state); Game.frames(2); }

    [Fact]
    public void J39_food_is_cut_then_bitten_only_where_the_canine_overlaps_it_then_chewed()
    {
        MachineLogicAliment food = null;
        PropBase foodProp = null, canine = null;
        Transform tooth = null;
        Game.load(l =>
        {
            PropBase belt = Game.prop(l, "prop-tapis");
            belt.gameObject.AddComponent<MachineTapis>();
            states(belt, "default");
            Game.state(belt, "state-roll").AddComponent<PropProcAnimAB>().targets = new List<PropBase>();
            foodProp = Game.prop(l, "prop-food");
            food = foodProp.gameObject.AddComponent<MachineLogicAliment>();
            food.salivas_states = new Transform[0];
            food.molaireTimerNeeded = 0.5f;
            food.food_canine_collider = Game.child(foodProp.gameObject, "collider").AddComponent<BoxCollider2D>();
            states(foodProp, "default", "incisor-cut", "molar", "done");
            canine = Game.prop(l, "prop-canine");
            tooth = Game.child(Game.child(Game.child(canine.gameObject, "canine_a"), "main"), "canine-collider").transform;
            tooth.gameObject.AddComponent<BoxCollider2D>();
            tooth.position = new Vector3(5f, 0f, 0f);
            states(canine, "default");
            sender(canine, "bite", "tap", food);
        });
        food.onEvent("incisive");
        Game.frames(2);
        Assert.Equal("state-incisor-cut", Game.stateOf(foodProp));
        go(canine, "bite");
        Assert.Equal("state-incisor-cut", Game.stateOf(foodProp));   // bitten beside the food
        go(canine, "default");
        tooth.position = new Vector3(0.4f, 0f, 0f);
        go(canine, "bite");
        Assert.Equal("state-molar", Game.stateOf(foodProp));
        Assert.False(food.isDone());
        for (int i = 0; i < 20; i++) { food.onEvent("molaire", true); Game.frames(1); }
        Assert.Equal("state-done", Game.stateOf(foodProp));
        Assert.True(food.isDone());
    }

    static PropStatePicker picker(string prop, string state) => new PropStatePicker { propName = prop, stateName = state };

    [Fact]
    public void J40_two_molecules_blend_into_one_and_an_unknown_event_fails()
    {
        MachineLogicBallon ballon = null;
        SpriteRenderer[] sprites = new SpriteRenderer[3];
        PropBase p = null, fx = null;
        Game.load(l =>
        {
            p = Game.prop(l, "prop-ballon");
            ballon = p.gameObject.AddComponent<MachineLogicBallon>();
            states(p, "default", "blend", "clear", "a-in");
            for (int i = 0; i < 3; i++) sprites[i] = Game.child(p.gameObject, "molecule" + "ABC"[i]).AddComponent<SpriteRenderer>();
            ballon.moleculesCombineSprites = sprites;
            fx = Game.prop(l, "prop-fx");
            states(fx, "default", "success", "fail");
            ballon.propBlendState = picker("ballon", "blend");
            ballon.propStateClear = picker("ballon", "clear");
            ballon.propStateFxSuccess = picker("fx", "success");
            ballon.propStateFxFail = picker("fx", "fail");
            ballon.propretyAddPropStates.Add(new MachineLogicBallon.PropertyPropState { property = "moleculeA", propStates = { picker("ballon", "a-in") } });
        });
        ballon.addProperty("moleculeA");
        Game.frames(2);
        Assert.Equal("state-a-in", Game.stateOf(p));
        ballon.addProperty("moleculeC");
        ballon.onEvent("blend");
        Game.frames(2);
        Assert.Equal(new[] { "moleculeAC" }, ballon.getProperties());
        Assert.Equal(new[] { true, false, true }, System.Array.ConvertAll(sprites, r => r.enabled));
        Assert.Equal("state-blend", Game.stateOf(p));
        Assert.Equal("state-success", Game.stateOf(fx));
        ballon.onEvent("shake");
        Game.frames(2);
        Assert.Equal(new[] { "fail" }, ballon.getProperties());
        Assert.Equal("state-fail", Game.stateOf(fx));
    }

    [Fact]
    public void J41_a_punch_card_read_hole_by_hole_lights_the_screen_and_solves_the_symbol()
    {
        MachineLogicBrainSymbol logic = null;
        PropBase brain = null, card = null, validator = null;
        PropBase[] cells = new PropBase[9];
        bool[] symbol = { true, false, true, false, false, false, false, false, false };
        Game.load(l =>
        {
            brain = Game.prop(l, "prop-brain");
            logic = brain.gameObject.AddComponent<MachineLogicBrainSymbol>();
            states(brain, "default", "done");
            logic.symbols = new[] { new MachineLogicBrainSymbol.BrainSymbol { states = symbol } };
            logic.brainSymbol = Game.prop(l, "prop-symbol");
            logic.screen = Game.prop(l, "prop-screen");
            states(logic.brainSymbol, "default");
            states(logic.screen, "default");
            for (int i = 0; i < 9; i++)
            {
                states(Game.prop(logic.brainSymbol.gameObject, "prop-brain-cell-" + i), "off", "on");
                states(cells[i] = Game.prop(logic.screen.gameObject, "prop-screen-cell-" + i), "off", "on");
                states(Game.prop(logic.screen.gameObject, "prop-screen-led-" + i), "off", "on-valid");
            }
            logic.symbolValidator = validator = Game.prop(l, "prop-validator");
            states(validator, "default", "bad", "good");
            logic.punchCard = card = Game.prop(l, "prop-card");
            states(card, "default", "valid", "invalid");   // valid first : a state is found by a part of its name
            for (int i = 0; i < 12; i++)
                Game.child(Game.child(card.gameObject, "hole-" + i.ToString("00")), "range-hole").AddComponent<EngineRange>().startAt = i == 0 || i == 3 ? 1f : 0f;
            logic.screenReader = Game.prop(l, "prop-screen-reader");
            for (int i = 0; i < 9; i++) states(logic.screenReader, "position-" + i);
            logic.cardReader = Game.prop(l, "prop-card-reader");
            states(logic.cardReader, "reset");
            sender(logic.cardReader, "start", "solveCardPosition", logic);
            for (int i = 1; i < 12; i++) sender(logic.cardReader, "position-" + i.ToString("00"), "solveCardPosition", logic);
        });
        logic.onEvent("nextSymbol", true);
        Game.frames(2);
        Assert.Equal("state-on", Game.stateOf(PropBase.getPropByName("brain-cell-2")));
        logic.onEvent("solveCard", true);
        Game.until(() => brain.isAtState("done"), 60);
        Assert.Equal("state-valid", Game.stateOf(card));
        Assert.Equal("state-good", Game.stateOf(validator));
        for (int i = 0; i < 9; i++) Assert.Equal(symbol[i] ? "state-on" : "state-off", Game.stateOf(cells[i]));
    }

    [Fact]
    public void J42_a_ladder_tap_moves_the_worker_up_where_two_ladders_meet()
    {
        MachineLogicCaesarLadders logic = null;
        InteractorSlider[] sliders = new InteractorSlider[3];
        Transform worker = null;
        Game.load(l =>
        {
            PropBase caesar = Game.prop(l, "prop-caesar");
            states(caesar, "default");
            logic = caesar.gameObject.AddComponent<MachineLogicCaesarLadders>();
            logic.heightProgression = Game.child(caesar.gameObject, "height").AddComponent<EngineRange>();
            logic.propWorker = Game.prop(l, "prop-worker");
            states(logic.propWorker, "default");
            worker = Game.child(logic.propWorker.gameObject, "worker").transform;
            for (int i = 0; i < 3; i++)
            {
                PropBase ladder = Game.prop(l, "prop-ladder (" + i + ")");
                states(ladder, "default");
                GameObject s = Game.child(ladder.gameObject, "interactor-slider");
                s.AddComponent<BoxCollider2D>();
                sliders[i] = s.AddComponent<InteractorSlider>();
                sliders[i].target = Game.child(s, "rung").transform;
                sliders[i].startLocalPosition = -5f;
                sliders[i].endLocalPosition = 5f;
            }
        });
        sliders[0].setProgress(0.3f, true);
        sliders[1].setProgress(0.6f, true);
        logic.onEvent("tap-1");
        Game.frames(2);
        Assert.Equal(0, logic.workerHeight);      // the ladders do not meet
        sliders[1].setProgress(0.28f, true);
        logic.onEvent("tap-1");
        Game.frames(2);
        Assert.Equal(1, logic.workerHeight);
        Assert.Equal(0.5f, logic.heightProgression.getProgress(), 2);
        Assert.Equal(sliders[1].target.position.x, worker.position.x, 2);
        Assert.Equal(-2.2f, worker.position.x, 1);
    }

    static readonly int inputLayer = LayerMask.NameToLayer("input");
    static Vector2 screen(Vector2 world) => Camera.main.WorldToScreenPoint(world);
    static void press(Vector2 world) { Host.touchBegin(0, screen(world)); Host.step(); }
    static void move(Vector2 world) { Host.touchMove(0, screen(world)); Host.step(); }
    static void release() { Host.touchEnd(0); Host.step(3); }

    // an interactor of type T on an object of the input layer holding a box collider, at position
    static T interactor<T>(GameObject go, Vector2 position, Vector2 size) where T : InteractorBase
    {
        go.layer = inputLayer;
        go.transform.position = position;
        go.AddComponent<BoxCollider2D>().size = size;
        return go.AddComponent<T>();
    }

    // the finger circles the origin at radius 1 by steps of 30 degrees, counter-clockwise for positive turns
    static float circle(float fromDeg, float turns)
    {
        int steps = Mathf.RoundToInt(Mathf.Abs(turns) * 12);
        for (int k = 1; k <= steps; k++)
        {
            float a = (fromDeg + Mathf.Sign(turns) * 30f * k) * Mathf.Deg2Rad;
            move(new Vector2(Mathf.Cos(a), Mathf.Sin(a)));
        }
        return fromDeg + Mathf.Sign(turns) * 30f * steps;
    }

    [Fact]
    public void J43_the_lock_opens_after_its_turns_in_order_and_faults_on_a_wrong_way()
    {
        SafeLockLogic safe = null;
        PropBase p = null;
        Game.load(l =>
        {
            p = Game.prop(l, "prop-safe");
            states(p, "closed", "fault");   // not "default" : it holds "fault"
            safe = p.gameObject.AddComponent<SafeLockLogic>();
            safe.turnSteps = new[] { 1, -2 };
            safe._input = interactor<InteractorRotation>(Game.child(p.gameObject, "dial"), Vector2.zero, new Vector2(4f, 4f));
            safe._range = Game.child(p.gameObject, "progress").AddComponent<EngineRange>();
        });
        press(Vector2.right);
        circle(0f, -1.1f);
        release();
        Assert.Equal("state-fault", Game.stateOf(p));
        Assert.False(safe.isDone());

        safe.onEvent("reset", true);
        press(Vector2.right);
        float at = circle(0f, 1.1f);
        Assert.False(safe.isDone());
        Assert.True(safe._range.getProgress() > 0.4f, "progress " + safe._range.getProgress());
        circle(at, -2.2f);
        release();
        Assert.True(safe.isDone());
        Assert.Equal("state-fault", Game.stateOf(p));   // no new fault
    }

    [Fact]
    public void J44_a_treadmill_snapped_on_its_recipe_notch_lights_the_recipe_and_a_wrong_one_is_told()
    {
        TasteLogic taste = null;
        TasteRecette recette = null;
        InteractorTreadmill[] mills = new InteractorTreadmill[2];
        PropBase inputs = null, bulb = null, wrong = null;
        Game.load(l =>
        {
            inputs = Game.prop(l, "prop-inputs");
            states(inputs, "default", "found");
            for (int i = 0; i < 2; i++)
            {
                mills[i] = interactor<InteractorTreadmill>(Game.child(inputs.gameObject, "input-" + i), new Vector2(i * 3f, 0f), new Vector2(2f, 8f));
                mills[i].loop = true;
                mills[i].multiplierMovement = 0.05f;
                mills[i].notches = new[] { 0f, 0.25f, 0.5f, 0.75f };
            }
            PropBase t = Game.prop(l, "prop-taste");
            states(t, "default");
            taste = t.gameObject.AddComponent<TasteLogic>();
            PropBase r = Game.prop(l, "prop-recette-0");
            states(r, "default");
            r.gameObject.AddComponent<EngineRange>();
            recette = r.gameObject.AddComponent<TasteRecette>();
            recette.datas = new[] { new TasteAtlasMillData { millIdx = 0, notchIndex = 2 } };
            states(bulb = Game.prop(l, "prop-lightbulb-0"), "light-off", "light-on", "blink-slow", "blink-fast", "blink-wrong");
            states(wrong = Game.prop(l, "prop-treadmill-1"), "default", "wrong");
        });
        roll(3f, 2);                                   // the second treadmill, not in the recipe, a quarter up
        Game.until(() => mills[1].getProgress() == 0.25f, 120);
        roll(0f, 5);                                   // the first one to its recipe notch : the second is told wrong
        Game.until(() => wrong.isAtState("wrong"), 120);
        Assert.Equal(0.5f, mills[0].getProgress());
        Game.frames(60);
        Assert.Equal(0.5f, recette.GetComponent<EngineRange>().getProgress(), 2);
        Assert.False(taste.isDone());
        roll(3f, -2);                                  // back to neutral : the recipe is found
        Game.until(() => taste.isDone(), 120);
        Game.frames(5);
        Assert.Equal("state-found", Game.stateOf(inputs));
        Assert.Equal("state-light-on", Game.stateOf(bulb));
    }

    // a finger rolls the treadmill at x up by steps (down if negative), then leaves it
    static void roll(float x, int steps)
    {
        press(new Vector2(x, 0f));
        for (int i = 1; i <= Mathf.Abs(steps); i++) move(new Vector2(x, Mathf.Sign(steps) * i * 0.3f));
        release();
    }

    // a train station board : "panels" holding letter panel props (a text, states idle, anim that tells the panel it is done, shown),
    // "overlays" holding the cortex overlays (4 link sprites under "letter-layer", valid and error backgrounds)
    static T board<T>(GameObject level, int count, List<TextMesh> texts, List<PanelCortex> overlays = null) where T : MachinePanels
    {
        PropBase b = Game.prop(level, "prop-board");
        states(b, "idle");
        GameObject panels = Game.child(b.gameObject, "panels"), carry = Game.child(b.gameObject, "overlays");
        for (int i = 0; i < count; i++)
        {
            PropBase p = Game.prop(panels, "prop-panel-" + (i + 1));
            texts.Add(Game.child(p.gameObject, "text").AddComponent<TextMesh>());
            var panel = p.gameObject.AddComponent<PanelTrainStation>();
            states(p, "idle");
            GameObject anim = Game.state(p, "state-anim");
            var send = anim.AddComponent<PropSendEventToLogics>();
            send.logics = new MachineLogic[] { panel };
            send.eventName = "anim-done";
            anim.AddComponent<PropChangeStateNext>();
            states(p, "shown");
            if (overlays == null) continue;
            GameObject o = Game.child(carry, "overlay-" + i);
            GameObject layer = Game.child(o, "letter-layer");
            foreach (string n in new[] { "rconn", "lconn", "lend", "rend" }) Game.child(layer, n).AddComponent<SpriteRenderer>();
            Game.child(o, "background-valid").AddComponent<SpriteRenderer>();
            Game.child(o, "background-error").AddComponent<SpriteRenderer>();
            overlays.Add(o.AddComponent<PanelCortex>());
        }
        return b.gameObject.AddComponent<T>();
    }

    static string shown(List<TextMesh> texts) => string.Concat(texts.ConvertAll(t => t.text)).TrimEnd();

    [Fact]
    public void J45_syllables_put_in_slots_show_on_the_letter_panels_marked_valid_where_they_link()
    {
        MachineCortexPanels panels = null;
        MachineLogicCortex cortex = null;
        var texts = new List<TextMesh>();
        var overlays = new List<PanelCortex>();
        Game.load(l =>
        {
            Game.child(l, "cortex-atlas").AddComponent<CortexAtlas>().contentID = "cortex-01";
            PropBase c = Game.prop(l, "prop-cortex");
            states(c, "idle");
            cortex = c.gameObject.AddComponent<MachineLogicCortex>();
            cortex.slotCount = 4;
            panels = board<MachineCortexPanels>(l, 12, texts, overlays);
        });
        string[] words = LocalizationManager.getContent("cortex-01").Split(' ');   // "JE PEN-SE" : one syllable, then two
        string[] syls = { words[0], words[1].Split('-')[0], words[1].Split('-')[1] };

        cortex.onEvent("put;0;2", true);
        Game.frames(5);
        Assert.Equal(" " + syls[2], panels.phrase);   // not the first syllable : an empty panel before it
        Assert.Equal(syls[2], shown(texts).Trim());
        Assert.False(overlays[1].isValid());

        cortex.onEvent("put;0;0", true);
        cortex.onEvent("put;1;1", true);
        cortex.onEvent("put;3;2", true);
        Game.frames(5);
        string phrase = words[0] + " " + words[1].Replace("-", "");
        Assert.Equal(phrase, panels.phrase);
        Assert.Equal(phrase, shown(texts));
        Assert.True(overlays.GetRange(0, phrase.Length).TrueForAll(o => o.isValid()));
        Assert.True(overlays[words[0].Length + 1].lend.enabled);   // the second word starts on the panel after the space
        Assert.True(cortex.isDone());
    }

    [Fact]
    public void J46_keys_pressed_on_the_voice_keyboard_decode_its_phrase_letter_by_letter()
    {
        VoiceLogic voice = null;
        MachinePanels panels = null;
        PropBase p = null, error = null;
        var texts = new List<TextMesh>();
        string phrase = LocalizationManager.getContent("voice-01");
        string letters = new string(new HashSet<char>(phrase).ToArray()) + "Z";
        var keys = new Dictionary<char, Vector2>();
        Game.load(l =>
        {
            p = Game.prop(l, "prop-voice");
            states(p, "level1", "level2", "done");
            VoiceAtlas atlas = p.gameObject.AddComponent<VoiceAtlas>();
            atlas.contentID = new[] { "voice-01", "voice-02", "voice-03" };
            atlas.rangeCompletion = Game.child(p.gameObject, "completion").AddComponent<EngineRange>();
            voice = p.gameObject.AddComponent<VoiceLogic>();
            voice._atlas = atlas;
            voice._panel = panels = board<MachinePanels>(l, 8, texts);
            states(voice.propVoiceLogicToggle = Game.prop(l, "prop-toggle"), "wait");
            states(voice.propValidationFeedback = Game.prop(l, "prop-valid"), "idle", "animation");
            states(voice.propErrorFeedback = error = Game.prop(l, "prop-error"), "idle", "animation");
            // the key every copy is made of, kept out of play as a prefab : a click on it sends "press" to its logic
            GameObject prefabs = Game.child(l, "prefabs");
            prefabs.SetActive(false);
            PropBase key = Game.prop(prefabs, "prop-key");
            VoiceKeyLogic keyLogic = key.gameObject.AddComponent<VoiceKeyLogic>();
            GameObject idle = Game.state(key, "state-idle");
            var click = idle.AddComponent<PropInteractorClick>();
            click.interactor = interactor<InteractorButton>(Game.child(idle, "button"), Vector2.zero, Vector2.one);
            click.maxProgressChange = 2f;                // a button fills as it is pressed
            var send = idle.AddComponent<PropSendEventToLogics>();
            send.logics = new MachineLogic[] { keyLogic };
            send.eventName = "press";
            idle.AddComponent<PropModuleStateLoop>();
            GameObject keyboard = Game.child(l, "keyboard");
            voice.keyCarry = keyboard.transform;
            var lookup = keyboard.AddComponent<VoiceKeyLookupSprite>();
            lookup.letterSprites = System.Array.ConvertAll(letters.ToCharArray(), c => new VoiceKeyLookupSprite.LookupLetterSprite { letter = c.ToString() });
            for (int i = 0; i < letters.Length; i++)
            {
                GameObject k = Game.child(keyboard, "key-" + i);
                k.transform.position = keys[letters[i]] = new Vector2(-2f + (i % 4) * 1.3f, -2f - (i / 4) * 1.3f);
                k.SetActive(false);
                var copy = k.AddComponent<VoiceKeyCopy>();
                copy.propRef = key;
                copy.letter = letters[i].ToString();
                copy.spriteRenderer = Game.child(k, "pipe-tile-01").AddComponent<SpriteRenderer>();
                k.SetActive(true);
            }
        });
        void tap(char c) { press(keys[c]); Game.frames(1); release(); Game.frames(2); }

        voice.onEvent("refresh", true);
        Game.frames(5);
        Assert.Equal(phrase.Length, shown(texts).Length);
        Assert.DoesNotContain(phrase[0], shown(texts));
        tap(phrase[0]);
        Assert.Equal(phrase[0], shown(texts)[0]);
        Assert.Equal(phrase[0], panels.phrase[0]);
        tap('Z');                                      // not in the phrase : all hidden again
        Assert.DoesNotContain(phrase[0], panels.phrase);
        Assert.Equal("state-animation", Game.stateOf(error));
        foreach (char c in letters.TrimEnd('Z')) tap(c);
        Assert.Equal(phrase, shown(texts));
        Game.until(() => p.isAtState("level2"), 90);   // decoded : the next phrase comes
        Game.frames(5);
        Assert.Equal(LocalizationManager.getContent("voice-02").Length, panels.phrase.Length);
        Assert.DoesNotContain(LocalizationManager.getContent("voice-02")[0], panels.phrase);
    }
}
