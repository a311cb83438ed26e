using System;
using System.Linq;
using UnityEngine;
using Xunit;

// [machines-2] J30-J38: machine logics on props, set up by their prop's default state, fed events and touches
public class Machines2Tests
{
    static readonly int inputLayer = LayerMask.NameToLayer("input");

    static void press(Vector2 w) { Host.touchBegin(0, Camera.main.WorldToScreenPoint(w)); Host.step(2); }
    static void move(Vector2 w) { Host.touchMove(0, Camera.main.WorldToScreenPoint(w)); Host.step(3); }
    static void release() { Host.touchEnd(0); Host.step(2); }

    // a state that holds, so that its prop stays in it
    static GameObject hold(PropBase prop, string name)
    {
        GameObject s = Game.state(prop, name);
        s.AddComponent<PropWait>().waitingTime = 100f;
        return s;
    }

    // a prop holding the component T (a logic) beside its PropBase, with held states
    static T prop<T>(GameObject parent, string name, params string[] states) where T : Component
    {
        PropBase p = Game.prop(parent, name);
        T c = p.gameObject.AddComponent<T>();
        foreach (string s in states) hold(p, "state-" + s);
        return c;
    }

    static Transform box(GameObject parent, string name, Vector2 at, float size = 1f)
    {
        GameObject go = Game.child(parent, name);
        go.transform.position = at;
        go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        return go.transform;
    }

    static void send(GameObject state, string eventName, params MachineLogic[] logics)
    {
        var s = state.AddComponent<PropSendEventToLogics>();
        (s.eventName, s.logics) = (eventName, logics);
    }

    static PropBase of(Component c) => c.GetComponent<PropBase>();

    [Fact]
    public void J30_a_plug_dropped_over_two_outlets_plugs_into_one_and_its_phalange_bends()
    {
        MachinePlug plug = null;
        MachineOutlet[] outlets = null;
        PropBase finger = null;
        Game.load(l =>
        {
            outlets = new[] { -0.6f, 0.6f }.Select((x, i) =>
            {
                var o = prop<MachineOutlet>(l, "prop-outlet" + i, "default", "replug", "unplug");
                o.colliderPivot = box(o.gameObject, "hole", new Vector2(x, 2f));
                o.outletPivot = o.colliderPivot;
                return o;
            }).ToArray();
            finger = Game.prop(l, "prop-finger");
            foreach (string s in new[] { "default", "straight", "bent" }) hold(finger, "state-" + s);
            PropBase p = Game.prop(l, "prop-plug");
            plug = p.gameObject.AddComponent<MachinePlug>();
            var phalanges = Game.child(l, "phalanges").AddComponent<MachineLogicPhalanges>();
            var bend = new MachineLogicPhalanges.OutletState { outlet = outlets[0], prop = "finger", state = "bent" };
            var straight = new MachineLogicPhalanges.OutletState { outlet = outlets[0], prop = "finger", state = "straight" };
            phalanges.plugOutletsStateEventRelease = new[] { new MachineLogicPhalanges.PlugOutletsState { plug = plug, outletStates = new[] { bend } } };
            phalanges.plugOutletsStateEventPull = new[] { new MachineLogicPhalanges.PlugOutletsState { plug = plug, outletStates = new[] { straight } } };
            GameObject idle = Game.state(p, "state-default");
            var grip = idle.AddComponent<InteractorDrag>();
            idle.layer = inputLayer;
            idle.AddComponent<BoxCollider2D>().size = Vector2.one;
            plug.colliderPivot = box(idle, "tip", Vector2.zero, 0.5f);
            plug.headPositionTarget = Game.child(p.gameObject, "head-target").transform;
            idle.AddComponent<PropInteractorCheckIsTouching>().interactor = grip;
            idle.AddComponent<PropInteractorCheckIsTouching>().interactor = grip;
            idle.GetComponents<PropInteractorCheckIsTouching>()[1].needTouching = false;
            send(idle, "release", plug, phalanges);
            idle.AddComponent<PropWait>().waitingTime = 100f;
            hold(p, "state-plug");
            hold(p, "state-free");
        });
        press(Vector2.zero);
        move(new Vector2(0f, 1f));
        move(new Vector2(0f, 2f));
        release();
        Game.frames(3);
        Assert.Equal("state-plug", Game.stateOf(of(plug)));
        Assert.Equal(new[] { "state-replug", "state-default" }, outlets.Select(o => Game.stateOf(of(o))));
        Assert.Same(outlets[0], plug.CONNECTED_OUTLET);
        Assert.Same(plug, outlets[0].getPlugged());
        Assert.Equal(-0.6f, plug.headPositionTarget.position.x, 3);
        Assert.Equal("state-bent", Game.stateOf(finger));
    }

    // child props of a carry, each holding the given states
    static PropBase[] props(GameObject carry, string[] names, params string[] states) =>
        names.Select(n => { PropBase p = Game.prop(carry, n); foreach (string s in states) hold(p, "state-" + s); return p; }).ToArray();

    static int lit(PropBase[] leds) => Array.FindIndex(leds, p => p.isAtState("on"));

    [Fact]
    public void J31_the_lit_tile_sequences_played_back_by_touch_end_the_olfactory_game()
    {
        MachineLogicOlfactif logic = null;
        PropBase[] ledsV = null, ledsH = null, progress = null;
        Game.load(l =>
        {
            logic = prop<MachineLogicOlfactif>(l, "prop-olfactif");
            PropBase me = of(logic);
            (logic.seqsLearningLength, logic.timeLedStayOn, logic.timeBeforeNextLed) = (new[] { 1, 2 }, 0.2f, 0.2f);
            GameObject[] c = new[] { "leds", "leds2", "progress", "sound", "tiles" }.Select(n => Game.child(me.gameObject, n)).ToArray();
            (logic.ledsCarry, logic.ledsCarry2, logic.ledsProgressCarry, logic.tilesCarry) = (c[0].transform, c[1].transform, c[2].transform, c[4].transform);
            string[] leds = Enumerable.Range(0, 4).SelectMany(i => new[] { "led-" + i + "v", "led-" + i + "h" }).ToArray();
            PropBase[] grid = props(c[0], leds, "off", "on");
            (ledsV, ledsH) = (grid.Where((p, i) => i % 2 == 0).ToArray(), grid.Where((p, i) => i % 2 == 1).ToArray());
            props(c[1], leds, "off", "on");
            progress = props(c[2], new[] { "led_0", "led_1" }, "off", "on", "blink", "wrong", "hidden");
            logic.ledSoundProp = props(c[3], new[] { "bip" }, "off", "on")[0];
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 4; y++)
                {
                    PropBase tile = props(c[4], new[] { "tile-" + x + y }, "default")[0];
                    var pad = box(tile.gameObject, "pad", new Vector2(x - 1.5f, y - 1.5f), 0.8f).gameObject.AddComponent<InteractorButton>();
                    pad.gameObject.layer = inputLayer;
                    foreach (string ev in new[] { "wrong", "valid" })
                    {
                        GameObject s = Game.state(tile, "state-" + ev);
                        s.AddComponent<PropInteractorCheckIsTouching>().interactor = pad;
                        send(s, ev, logic);
                        s.AddComponent<PropWait>().waitingTime = 100f;
                    }
                }
            foreach (string st in new[] { "default", "valid" })
            {
                GameObject s = Game.state(me, "state-" + st);
                if (st == "default") send(s, "setup", logic);
                send(s, "learning", logic);
                var wait = s.AddComponent<PropCheckLogicProperties>();
                wait.infos = new[] { new PropCheckLogicProperties.PropertyCheckInfo { logic = logic, properties = new[] {
                    new PropCheckLogicProperties.PropertyPossessionInfo { propertyName = "learning", changeType = PropCheckLogicProperties.PropertyPossessionType.NOT_HAVE } } } };
                send(s, "gameplay", logic);
                s.AddComponent<PropWait>().waitingTime = 100f;
            }
            foreach (string st in new[] { "wrong", "done" }) hold(me, "state-" + st);
        });
        for (int round = 1; round <= 2; round++)
        {
            var seen = new System.Collections.Generic.List<Vector2>();
            Game.until(() =>
            {
                Vector2 c = new Vector2(lit(ledsV), lit(ledsH));
                if (c.x >= 0 && c.y >= 0 && (seen.Count == 0 || seen[^1] != c)) seen.Add(c);
                return !logic.hasProperty("learning") && seen.Count > 0;
            });
            Game.frames(3);
            Assert.Equal(round, seen.Count);
            foreach (Vector2 c in seen) { press(c - new Vector2(1.5f, 1.5f)); release(); }
            Game.frames(3);
        }
        Assert.Equal("state-done", Game.stateOf(of(logic)));
        Assert.Equal(new[] { "state-on", "state-blink" }, progress.Select(Game.stateOf));
    }

    static void near(Vector2 expected, Vector3 actual, float d = 0.1f) => Assert.True(Vector2.Distance(expected, actual) < d, "expected " + expected + " got " + actual);

    [Fact]
    public void J32_the_tongue_spits_a_wrong_molecule_and_turned_by_touch_sucks_the_right_one()
    {
        MachineLogicTongeVacum tongue = null;
        PropBase[] molecules = null;
        Game.load(l =>
        {
            molecules = props(l, new[] { "prop-molecule-a", "prop-molecule-b" }, "default", "disable", "enable");
            molecules[0].transform.position = new Vector2(0f, 1f);     // in front of the tongue, the nearest
            molecules[1].transform.position = new Vector2(-1.4f, 0f);  // on its left, the one to catch
            tongue = prop<MachineLogicTongeVacum>(l, "prop-tongue", "done");
            GameObject s = Game.state(of(tongue), "state-default");
            var wheel = box(s, "wheel", Vector2.zero, 3f).gameObject.AddComponent<InteractorRotation>();
            wheel.gameObject.layer = inputLayer;
            wheel.target = Game.child(of(tongue).gameObject, "tip").transform;
            s.transform.SetAsFirstSibling();
            s.AddComponent<PropWait>().waitingTime = 100f;
            (tongue.intercator, tongue.moleculesTargets, tongue.targetMolecule) = (wheel, molecules.Select(m => m.transform).ToArray(), 1);
            tongue.AspirationStrengtByDistance = AnimationCurve.Linear(0f, 3f, 1f, 0f);
        });
        Game.until(() => molecules[0].isAtState("disable"), 30);         // the nearest in front: sucked in
        press(new Vector2(1f, 0f));
        move(new Vector2(0f, 1f));                                         // a quarter turn: the tongue faces left
        release();
        Game.until(() => of(tongue).isAtState("done"), 120);
        Assert.Equal("state-disable", Game.stateOf(molecules[1]));
        near(Vector2.zero, molecules[1].transform.position);
        Assert.Equal("state-enable", Game.stateOf(molecules[0]));
        near(new Vector2(-1.6f, 0f), molecules[0].transform.position);  // the wrong one, spat out where the tongue faces
    }

    [Fact]
    public void J33_pump_pulses_queue_one_at_a_time_on_the_seismograph_and_its_trail_keeps_both_peaks()
    {
        MachinePumpToSismo pump = null;
        LineRenderer trail = null;
        Game.load(l =>
        {
            pump = prop<MachinePumpToSismo>(l, "prop-pump", "default");
            pump.sismo = Game.prop(l, "prop-sismo");
            hold(pump.sismo, "state-default");
            foreach (var (pulse, height) in new[] { ("small", 1f), ("big", 2f) })
            {
                GameObject s = Game.state(pump.sismo, "state-" + pulse);
                foreach (float y in new[] { height, 0f }) s.AddComponent<PropGoTo>().targetPosition = box(l, "to-" + y, new Vector2(0f, y));
                send(s, "pulseComplete", pump);
                s.AddComponent<PropWait>().waitingTime = 100f;
            }
            GameObject pen = Game.child(pump.sismo.gameObject, "pen");
            trail = pen.AddComponent<LineRenderer>();
            var graph = pen.AddComponent<DynamicSismograph>();
            (graph.lineRenderer, graph.scrollingSpeed, graph.length) = (trail, new Vector3(0.1f, 0f, 0f), 10f);
        });
        foreach (string e in new[] { "small", "big", "small" }) pump.onEvent(e);   // the third comes while one waits: dropped
        Game.frames(150);
        Assert.Equal("state-big", Game.stateOf(pump.sismo));
        float[] y = Enumerable.Range(0, trail.positionCount).Select(i => trail.GetPosition(i).y).ToArray();
        float[] peaks = Enumerable.Range(1, y.Length - 2).Where(i => y[i] > 0.5f && y[i] >= y[i - 1] && y[i] > y[i + 1]).Select(i => y[i]).ToArray();
        Assert.Equal(new[] { 2f, 1f }, peaks.Select(p => (float)Math.Round(p, 1)));  // newest first
        Assert.True(trail.GetPosition(y.Length - 1).x > 4f, "the trail did not scroll");
    }

    static T wave<T>(GameObject parent, string name) where T : MachineSoundWave
    {
        GameObject go = Game.child(parent, name);
        Game.child(go, "mesh").AddComponent<MeshRenderer>();
        return go.AddComponent<T>();
    }

    // a quarter and an eighth turn, counter-clockwise, around c
    static void turn(Vector2 c) { press(c + new Vector2(0.5f, 0f)); move(c + new Vector2(0f, 0.5f)); move(c + new Vector2(-0.35f, 0.35f)); release(); }

    [Fact]
    public void J34_wheels_turned_to_the_target_wave_win_the_cortex_and_copy_it()
    {
        PropBase cortex = null, feedback = null;
        MachineSoundWaveTarget target = null;
        MachineSoundWaveGameplay player = null;
        Texture playerLook = new Texture2D(1, 1);
        Game.load(l =>
        {
            target = wave<MachineSoundWaveTarget>(l, "wave-target");
            (target.erAmpl, target.erSync, target.erFreq) = (Game.child(l, "r-ampl").AddComponent<EngineRange>(), Game.child(l, "r-sync").AddComponent<EngineRange>(), Game.child(l, "r-freq").AddComponent<EngineRange>());
            player = wave<MachineSoundWaveGameplay>(l, "wave-gameplay");
            player.wave_target = target;
            GameObject knobs = Game.state(Game.prop(l, "prop-wheels"), "state-default");
            var wheels = new[] { -2f, 0f, 2f }.Select(x => box(knobs, "wheel" + x, new Vector2(x, -3f), 1.2f).gameObject.AddComponent<InteractorRotationLimit>()).ToArray();
            foreach (var w in wheels) w.gameObject.layer = inputLayer;
            (player.wheelAmpl, player.wheelFreq, player.wheelSync) = (wheels[0], wheels[1], wheels[2]);
            feedback = props(l, new[] { "prop-feedback" }, "default")[0];
            GameObject winning = Game.state(feedback, "state-winning");
            winning.AddComponent<PropWait>().waitingTime = 0.3f;
            winning.AddComponent<PropChangeStateNext>();
            foreach (string st in new[] { "won", "stop" }) hold(feedback, "state-" + st);
            cortex = Game.prop(l, "prop-cortex");
            GameObject s = Game.state(cortex, "state-default");
            var setup = s.AddComponent<PropCortexWaveSetup>();
            (setup.wave_target, setup.wave_gameplay, setup.wave_gameplay_sprite) = (target, player, playerLook);
            setup.wave_target_setup = new PropCortexWaveSetup.PropCortexWaveSetupData { amplitude = 0.5f, frequence = 0.5f, offset = 0.5f, speed = 0.5f };
            var checker = s.AddComponent<PropCortexWaveChecker>();
            (checker.wave_target, checker.wave_gameplay, checker.solvedFeedback) = (target, player, feedback);
            (checker.dark_values, checker.light_values) = (new float[4], new float[4]);
            s.AddComponent<PropChangeStateNext>();
            hold(cortex, "state-solved");
        });
        Game.frames(60);
        Assert.Equal("state-default", Game.stateOf(feedback));     // the waves differ
        Assert.Equal(0.5f, target.erFreq.getAim(), 2);
        foreach (float x in new[] { -2f, 0f, 2f }) turn(new Vector2(x, -3f));
        Game.until(() => cortex.isAtState("solved"), 90);
        Assert.Equal("state-won", Game.stateOf(feedback));
        Assert.Same(playerLook, player.mat.mainTexture);
        Assert.Equal(0.5f, player.getFreqProgress(), 2);
        Assert.Equal(0.4f, player.getRealOffsetProgress(), 2);
    }

    [Fact]
    public void J35_a_pressed_selector_swaps_places_with_the_one_on_the_next_slot()
    {
        MachineSelectorOrder selector = null;
        EngineRange[] ranges = null;
        float[] slots = { 0f, 0.5f, 1f };
        Game.load(l =>
        {
            selector = prop<MachineSelectorOrder>(l, "prop-selector", "default");
            selector.engineRangeTargets = slots;
            ranges = new EngineRange[3];
            selector.selectorOrderParameters = new[] { "a", "b", "c" }.Select((n, i) =>
            {
                PropBase p = props(l, new[] { "prop-sel-" + n }, "default")[0];
                ranges[i] = Game.child(p.gameObject, "range").AddComponent<EngineRange>();
                ranges[i].startAt = slots[i];
                for (int k = 0; k < 3; k++)
                {
                    var set = Game.state(p, "state-slot" + k).AddComponent<PropEngineRangeSetProgress>();
                    (set.engineRange, set.rangeValueTarget, set.transitionType) = (ranges[i], slots[k], eTransfertType.Instant);
                    set.gameObject.AddComponent<PropWait>().waitingTime = 100f;
                }
                return new MachineSelectorOrder.SelectorOrderParameters { name = n, range = ranges[i],
                    stateOrders = Enumerable.Range(0, 3).Select(k => new PropStatePicker { propName = "sel-" + n, stateName = "slot" + k }).ToArray() };
            }).ToArray();
        });
        string order() => string.Concat(Enumerable.Range(0, 3).OrderBy(i => ranges[i].getProgress()).Select(i => "abc"[i]));
        var seen = new[] { "a", "a", "a", "c" }.Select(e => { selector.onEvent(e); Game.frames(4); return order(); });
        Assert.Equal(new[] { "bac", "bca", "acb", "abc" }, seen);   // the last slot goes round to the first
    }

    // a private or protected serialized field, as the scene holds it
    static void set(object o, string field, object value) =>
        o.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(o, value);

    [Fact]
    public void J36_the_conveyor_pauses_while_a_prop_is_at_its_interrupting_state()
    {
        MachineTapis tapis = null;
        PropBase hand = null, item = null;
        Game.load(l =>
        {
            hand = props(l, new[] { "prop-hand" }, "default", "grab")[0];
            item = props(l, new[] { "prop-item" }, "default")[0];
            tapis = prop<MachineTapis>(l, "prop-tapis");
            GameObject s = Game.state(of(tapis), "state-default");
            var belt = s.AddComponent<PropPhysicAnim>();
            belt.targets = new System.Collections.Generic.List<PropBase> { item };
            set(belt, "positions", new Vector3[] { Vector3.zero, new Vector3(4f, 0f, 0f) });
            set(belt, "loop", true);
            set(tapis, "myAnim", belt);
            set(tapis, "interruptions", new[] { new MachineTapis.InterruptorParam { propName = "hand", propState = "grab" } });
        });
        float x() => item.transform.position.x;
        Game.frames(20);
        float before = x();
        Assert.True(before > 0.1f, "the belt did not carry its item");
        hand.queueState("grab");
        Game.frames(2);
        float held = x();
        Game.frames(20);
        Assert.Equal(held, x());
        hand.queueState("default");
        Game.frames(20);
        Assert.True(x() > held + 0.1f, "the belt did not resume");
    }

    static GameObject piece(GameObject parent, string name, int pixels)
    {
        GameObject go = Game.child(parent, name);
        Game.child(go, "look").AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(pixels, 100), new Rect(0, 0, pixels, 100), new Vector2(0.5f, 0.5f));
        return go;
    }

    [Fact]
    public void J37_the_mucosa_strip_scrolls_left_end_to_end_and_brings_the_pieces_leaving_back_on_the_right()
    {
        MuqueuseGenerator generator = null;
        Game.load(l =>
        {
            generator = Game.child(l, "generator").AddComponent<MuqueuseGenerator>();
            generator.prefab_muqueuse = piece(generator.gameObject, "muqueuse", 200);   // 2 units wide
            generator.prefab_geyser = piece(generator.gameObject, "geyser", 100);       // 1 unit wide
        });
        Transform first = generator.prefab_muqueuse.transform;
        Func<Transform[]> strip = () => generator.GetComponentsInChildren<SpriteRenderer>().Select(r => r.transform.parent).OrderBy(t => t.position.x).ToArray();
        Assert.Equal(8, strip().Length);
        Assert.Same(first, strip()[0]);
        Game.frames(60);                                    // 4 units to the left: the first piece went past -2
        Transform[] pieces = strip();
        Assert.Same(first, pieces[^1]);
        for (int i = 1; i < pieces.Length; i++)             // still end to end
            Assert.Equal(1.5f, pieces[i].position.x - pieces[i - 1].position.x, 3);
        Game.frames(300);
        Assert.InRange(strip()[0].position.x, -2.1f, 0f);      // the strip stays in view
        Assert.DoesNotContain(Game.logs, g => g.Contains("SAFE"));
    }

    static Vector2 at(Vector2 c, float degrees) => c + new Vector2(Mathf.Cos(degrees * Mathf.Deg2Rad), Mathf.Sin(degrees * Mathf.Deg2Rad));

    // a wheel at c on a state of the machine's own prop, and its progress range
    static T ossicles<T>(GameObject l, string name, Vector2 c, out InteractorRotation wheel, out EngineRange bar) where T : MachineLogic
    {
        T m = prop<T>(l, name);
        GameObject s = Game.state(of(m), "state-default");
        s.transform.SetAsFirstSibling();
        s.AddComponent<PropWait>().waitingTime = 100f;
        foreach (string st in new[] { "reset", "done" }) hold(of(m), "state-" + st);
        wheel = box(s, "wheel", c, 3f).gameObject.AddComponent<InteractorRotation>();
        wheel.gameObject.layer = inputLayer;
        bar = Game.child(m.gameObject, "bar").AddComponent<EngineRange>();
        return m;
    }

    [Fact]
    public void J38_ossicles_turned_to_each_level_angle_in_its_direction_fill_the_bar_and_are_done()
    {
        OssiclesMachine first = null;
        OssiclesMachineNew second = null;
        EngineRange bar1 = null, bar2 = null;
        PropBase vibrate = null;
        Vector2 c1 = new Vector2(0f, 3f), c2 = new Vector2(0f, -3f);
        Game.load(l =>
        {
            first = ossicles<OssiclesMachine>(l, "prop-ossicles", c1, out InteractorRotation w1, out bar1);
            (first.interactor, first.progress, first.trFeedback) = (w1, bar1, Game.child(l, "feedback").transform);
            first.ld = new[] { new OssiclesMachine.OssicleLevel { targetedAngle = 0.5f, type = OssiclesMachine.RotationType.Counterclockwise },
                               new OssiclesMachine.OssicleLevel { targetedAngle = 0.25f, type = OssiclesMachine.RotationType.Clockwise } };
            second = ossicles<OssiclesMachineNew>(l, "prop-ossicles-new", c2, out InteractorRotation w2, out bar2);
            vibrate = props(l, new[] { "prop-vibrate" }, "default", "vibrate-1", "vibrate-2")[0];
            (second.interactor, second.progress, second.trFeedback, second.propVibrate) = (w2, bar2, Game.child(l, "feedback2").transform, vibrate);
            (second.tolerance, second.resetTolerance) = (20f, 30f);
            second.ld = new[] { (180f, OssiclesMachineNew.RotationType.Counterclockwise), (90f, OssiclesMachineNew.RotationType.Clockwise), (270f, OssiclesMachineNew.RotationType.Counterclockwise) }
                .Select(t => new OssiclesMachineNew.OssicleLevel { targetedAngle = t.Item1, type = t.Item2 }).ToArray();
        });
        press(at(c1, 0f));
        foreach (float a in new[] { 45f, 90f, 135f, 150f }) move(at(c1, a));   // level 1 : a half turn counter-clockwise
        Assert.Equal(0.5f, bar1.getAim(), 3);
        move(at(c1, 135f));                                                       // level 2 : back a quarter, clockwise
        Assert.Equal(0.625f, bar1.getAim(), 3);
        move(at(c1, 120f));
        release();
        Game.frames(2);
        Assert.Equal("state-done", Game.stateOf(of(first)));

        press(at(c2, 0f));
        foreach (float a in new[] { 90f, 170f, 100f, 200f }) move(at(c2, a));
        Assert.Equal("state-vibrate-2", Game.stateOf(vibrate));
        Assert.Equal(0.87f, bar2.getAim(), 2);
        move(at(c2, 265f));
        release();
        Game.frames(2);
        Assert.Equal("state-done", Game.stateOf(of(second)));
    }
}
