/*
 * Exercises machine logics end to end: each test builds a scene inside load from props, their
 * named states and interactor colliders, then drives it with Host touches, direct onEvent calls
 * and frame stepping, and asserts on prop states, progress values and transforms. Helper states
 * usually hold their prop with a long PropWait, so a prop only leaves a state when a logic or a
 * state component moves it. Each touch helper steps a fixed number of frames after its call, so an
 * assertion made right after press, move or release already sees those frames. Tests read the
 * references their builder stored as soon as load returns.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;
using Rot = OssiclesMachineNew.RotationType;

// [machines-2] J30-J38: machine logics on props, set up by their prop's default state, fed events and touches
public class Machines2Tests
{
    /// <summary>
    /// Touch 0 goes down at the screen point of a world position, then 2 frames run so the touch is
    /// seen before the next call; move steps 3 frames and release steps 2.
    /// </summary>
    static void press(Vector2 w) { Host.touchBegin(0, Camera.main.WorldToScreenPoint(w)); Host.step(2); }
    static void move(Vector2 w) { Host.touchMove(0, Camera.main.WorldToScreenPoint(w)); Host.step(3); }
    static void release() { Host.touchEnd(0); Host.step(2); }
    /// <summary>
    /// A point on the unit circle around c at d degrees counter-clockwise from +x; e.g. at((0, 3),
    /// 90) is (0, 4).
    /// </summary>
    static Vector2 at(Vector2 c, float d) => c + new Vector2(Mathf.Cos(d * Mathf.Deg2Rad), Mathf.Sin(d * Mathf.Deg2Rad));
    /// <summary>
    /// Presses at angle 0 and drags through each angle in order, so turn(c, 90f) sweeps a quarter
    /// turn counter-clockwise; the touch stays down afterwards, which lets tests keep calling move
    /// before release.
    /// </summary>
    static void turn(Vector2 c, params float[] degrees) { press(at(c, 0f)); foreach (float d in degrees) move(at(c, d)); }

    static GameObject hold(PropBase prop, string name)   // a state that holds its prop
    {
        GameObject s = state(prop, name);
        // A PropWait of 100 outlasts the frames any test here steps, so the prop stays at this
        // state until something else changes it.
        s.AddComponent<PropWait>().waitingTime = 100f;
        return s;
    }

    /// <summary>
    /// One prop per name, each given one held state "state-&lt;s&gt;" per entry of states, made in
    /// the order given; with no states the props are bare.
    /// </summary>
    static PropBase[] props(GameObject parent, string[] names, params string[] states) =>
        names.Select(n => { PropBase p = prop(parent, n); foreach (string s in states) hold(p, "state-" + s); return p; }).ToArray();

    // a prop holding the logic T beside its PropBase
    static T logic<T>(GameObject parent, string name, params string[] states) where T : Component =>
        props(parent, new[] { name }, states)[0].gameObject.AddComponent<T>();

    /// <summary>
    /// pb finds the PropBase beside a logic or interactor, and st reads that prop's current state
    /// name, as the assertions compare it with "state-..." strings.
    /// </summary>
    static PropBase pb(Component c) => c.GetComponent<PropBase>();
    static string st(Component c) => stateOf(pb(c));

    // a box collider at a world point, of the input layer for touches, with T
    static T box<T>(GameObject parent, Vector2 at, float size, bool input = true) where T : Component
    {
        // The collider is a square of side size centred on the point; with size 0 or input false
        // the object is a plain marker whose Transform serves as a pivot or target.
        GameObject go = child(parent, "box");
        go.transform.position = at;
        go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        // Touch colliders go on the layer named "input"; pivots and markers pass input false and
        // keep their layer.
        if (input) go.layer = LayerMask.NameToLayer("input");
        // Returns a T already on the new object when there is one, which is how box<Transform>
        // hands back the object's own Transform.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static void send(GameObject state, string eventName, params MachineLogic[] logics)
    {
        // When the state runs, this component raises eventName on each listed logic; the tests add
        // it after the touch checks of the same state.
        var s = state.AddComponent<PropSendEventToLogics>();
        (s.eventName, s.logics) = (eventName, logics);
    }

    /// <summary>
    /// GetField looks up the exact name among non-public instance fields of the runtime type; a
    /// wrong name gives null and SetValue then throws.
    /// </summary>
    static void set(object o, string field, object value) =>   // a serialized private field, as the scene holds it
        o.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(o, value);

    /// <summary>
    /// Two outlets at x -0.6 and 0.6 have 1-wide pivot boxes at y 2, spanning x -1.1..-0.1 and
    /// 0.1..1.1; the plug's 0.5-wide collider pivot, dragged to (0, 2), spans -0.25..0.25 and
    /// overlaps both. The phalanges logic links plugging into outlets[0] to the finger going to
    /// "bent".
    /// </summary>
    [Fact]
    public void J30_a_plug_dropped_over_two_outlets_plugs_into_one_and_bends_its_phalange()
    {
        MachinePlug plug = null;
        MachineOutlet[] outlets = null;
        PropBase finger = null;
        load(l =>
        {
            outlets = new[] { -0.6f, 0.6f }.Select((x, i) =>
            {
                var o = logic<MachineOutlet>(l, "prop-outlet" + i, "default", "replug");
                // Outlet pivots stay off the input layer, so only the plug's grip takes the touch.
                o.outletPivot = o.colliderPivot = box<Transform>(o.gameObject, new Vector2(x, 2f), 1f, false);
                return o;
            }).ToArray();
            finger = props(l, new[] { "prop-finger" }, "default", "bent")[0];
            plug = logic<MachinePlug>(l, "prop-plug");
            var phalanges = child(l, "phalanges").AddComponent<MachineLogicPhalanges>();
            // On the release event, a plug in outlets[0] sends the prop named "finger" to "bent",
            // the name this scene uses for prop-finger.
            phalanges.plugOutletsStateEventRelease = new[] { new MachineLogicPhalanges.PlugOutletsState { plug = plug,
                outletStates = new[] { new MachineLogicPhalanges.OutletState { outlet = outlets[0], prop = "finger", state = "bent" } } } };
            // The grip is a 1-wide drag handle at the origin moving the plug's own transform; the
            // collider pivot and head are children of the plug, so they follow the drag.
            var grip = box<InteractorDrag>(plug.gameObject, Vector2.zero, 1f);
            (grip.target, plug.colliderPivot, plug.headPositionTarget) = (plug.transform, box<Transform>(plug.gameObject, Vector2.zero, 0.5f, false), child(plug.gameObject, "head").transform);
            // The default state first waits for a touch on the grip and then for that touch to
            // end; only after both does send raise "release" on the plug and the phalanges.
            GameObject s = state(pb(plug), "state-default");   // a touch, then its release
            s.AddComponent<PropInteractorCheckIsTouching>().interactor = grip;
            var released = s.AddComponent<PropInteractorCheckIsTouching>();
            (released.interactor, released.needTouching) = (grip, false);
            send(s, "release", plug, phalanges);
            hold(pb(plug), "state-plug");
        });
        press(Vector2.zero);
        move(new Vector2(0f, 1f));
        move(new Vector2(0f, 2f));                          // its tip overlaps both outlets
        release();
        frames(3);
        Assert.Equal("state-plug", st(plug));
        // Only outlets[0] goes to replug and the head lands on its x of -0.6, so of the two
        // overlapped outlets that one is chosen.
        Assert.Equal(new[] { "state-replug", "state-default" }, outlets.Select(st));
        Assert.Equal(-0.6f, plug.headPositionTarget.position.x, 3);
        Assert.Equal("state-bent", st(finger));
    }

    /// <summary>
    /// Two rounds, 1 then 2 tiles long as seqsLearningLength gives: each learning phase lights one
    /// v and one h LED per tile, the test records the lit pairs and plays them back as touches
    /// during gameplay. Afterwards the logic should be done, with the first progress LED on and the
    /// second blinking.
    /// </summary>
    [Fact]
    public void J31_the_lit_tile_sequences_played_back_by_touch_end_the_olfactory_game()
    {
        MachineLogicOlfactif logic = null;
        PropBase[] grid = null, progress = null;
        load(l =>
        {
            logic = logic<MachineLogicOlfactif>(l, "prop-olfactif", "default", "valid", "done");
            (logic.seqsLearningLength, logic.timeLedStayOn, logic.timeBeforeNextLed) = (new[] { 1, 2 }, 0.2f, 0.2f);
            GameObject[] c = new[] { "leds", "leds2", "progress", "sound", "tiles" }.Select(n => child(logic.gameObject, n)).ToArray();
            (logic.ledsCarry, logic.ledsCarry2, logic.ledsProgressCarry, logic.tilesCarry) = (c[0].transform, c[1].transform, c[2].transform, c[4].transform);
            // Eight names alternating axes: i = 5 gives "led-2h" and i = 6 gives "led-3v", so even
            // indices form the v axis and odd ones the h axis, four each.
            string[] leds = Enumerable.Range(0, 8).Select(i => "led-" + i / 2 + "vh"[i % 2]).ToArray();
            grid = props(c[0], leds, "off", "on");
            props(c[1], leds, "off", "on");
            progress = props(c[2], new[] { "led_0", "led_1" }, "off", "on", "blink");
            logic.ledSoundProp = props(c[3], new[] { "bip" }, "on")[0];
            foreach (int xy in Enumerable.Range(0, 16))
            {
                // Tile names join two digits: xy = 6 gives "tile-12".
                PropBase tile = props(c[4], new[] { "tile-" + xy / 4 + xy % 4 }, "default")[0];
                // Pads sit on a 4 by 4 grid centred on the origin, 1 apart: xy = 6 lands at (1, 2)
                // - (1.5, 1.5) = (-0.5, 0.5); a size of 0.8 leaves gaps between pads.
                var pad = box<InteractorButton>(tile.gameObject, new Vector2(xy / 4, xy % 4) - Vector2.one * 1.5f, 0.8f);
                foreach (string ev in new[] { "wrong", "valid" })   // a touch on the tile tells the logic
                {
                    // Each tile has a "wrong" and a "valid" state, each sending its own name to
                    // the logic once the pad is touched.
                    GameObject s = state(tile, "state-" + ev);
                    s.AddComponent<PropInteractorCheckIsTouching>().interactor = pad;
                    send(s, ev, logic);
                }
            }
        });
        // Index among the four LEDs of one axis that is "on", or -1 when none is, since FindIndex
        // returns -1 on no match; axis 0 reads v, axis 1 reads h.
        int lit(int axis) => Array.FindIndex(grid.Where((p, i) => i % 2 == axis).ToArray(), p => p.isAtState("on"));
        logic.onEvent("setup");
        for (int round = 1; round <= 2; round++)
        {
            var seen = new System.Collections.Generic.List<Vector2>();
            logic.onEvent("learning");
            until(() =>
            {
                Vector2 c = new Vector2(lit(0), lit(1));
                // A pair counts only with both axes lit and when it differs from the last one
                // recorded, so an LED staying on over several polls is recorded once.
                if (c.x >= 0 && c.y >= 0 && (seen.Count == 0 || seen[^1] != c)) seen.Add(c);
                return !logic.hasProperty("learning");
            });
            // Round n must have shown n distinct tiles.
            Assert.Equal(round, seen.Count);
            logic.onEvent("gameplay");
            // Replays the pairs in order: pair (1, 2) is pressed at (-0.5, 0.5), the pad of
            // tile-12.
            foreach (Vector2 c in seen) { press(c - Vector2.one * 1.5f); release(); }
            frames(3);
        }
        Assert.Equal("state-done", st(logic));
        Assert.Equal(new[] { "state-on", "state-blink" }, progress.Select(st));
    }

    /// <summary>
    /// Molecule a sits 1 unit in front; molecule b, 1.4 to the left, is index 1 of moleculesTargets
    /// and so the target. The test expects a to be sucked in first, then, after a quarter turn of
    /// the wheel, spat out leftwards to x about -1.6 while b is drawn to the origin.
    /// </summary>
    [Fact]
    public void J32_the_tongue_spits_a_wrong_molecule_and_turned_by_touch_sucks_the_right_one()
    {
        MachineLogicTongeVacum tongue = null;
        PropBase[] molecules = null;
        load(l =>
        {
            molecules = props(l, new[] { "prop-molecule-a", "prop-molecule-b" }, "default", "disable", "enable");
            molecules[0].transform.position = new Vector2(0f, 1f);     // in front of the tongue, the nearest
            molecules[1].transform.position = new Vector2(-1.4f, 0f);  // on its left, the one to catch
            tongue = logic<MachineLogicTongeVacum>(l, "prop-tongue", "default", "done");
            var wheel = box<InteractorRotation>(tongue.gameObject, Vector2.zero, 3f);
            wheel.target = child(tongue.gameObject, "tip").transform;
            (tongue.intercator, tongue.moleculesTargets, tongue.targetMolecule) = (wheel, molecules.Select(m => m.transform).ToArray(), 1);
            // Aspiration falls linearly from 3 at input 0 to 0 at input 1.
            tongue.AspirationStrengtByDistance = AnimationCurve.Linear(0f, 3f, 1f, 0f);
        });
        until(() => molecules[0].isAtState("disable"), 30);   // sucked in
        turn(Vector2.zero, 90f);                               // a quarter turn: the tongue faces left
        release();
        until(() => st(tongue) == "state-done", 120);
        Assert.Equal(new[] { "state-enable", "state-disable" }, molecules.Select(st));
        // Precision 1 rounds both values to one decimal, so b only has to end within about 0.05 of
        // the origin.
        Assert.Equal(0f, molecules[1].transform.position.magnitude, 1);
        Assert.Equal(-1.6f, molecules[0].transform.position.x, 1);   // spat out where the tongue faces
    }

    /// <summary>
    /// The sismograph has one state per pulse height, 1 and 2; each goes up to (0, height), back to
    /// (0, 0), tells the pump "pulseComplete" and then holds. The pen under the sismograph draws
    /// into a LineRenderer scrolling 0.1 in x, so the trail records the heights.
    /// </summary>
    [Fact]
    public void J33_pump_pulses_queue_one_at_a_time_on_the_seismograph_and_its_trail_keeps_both_peaks()
    {
        MachinePumpToSismo pump = null;
        LineRenderer trail = null;
        load(l =>
        {
            pump = logic<MachinePumpToSismo>(l, "prop-pump", "default");
            pump.sismo = props(l, new[] { "prop-sismo" }, "default")[0];
            foreach (float height in new[] { 1f, 2f })
            {
                GameObject s = state(pump.sismo, "state-pulse" + height);
                // Markers are 0-size boxes off the input layer, used only for their positions; the
                // two PropGoTo are added in the order up, then down.
                foreach (float y in new[] { height, 0f }) s.AddComponent<PropGoTo>().targetPosition = box<Transform>(l, new Vector2(0f, y), 0f, false);
                send(s, "pulseComplete", pump);
                s.AddComponent<PropWait>().waitingTime = 100f;
            }
            GameObject pen = child(pump.sismo.gameObject, "pen");
            var graph = pen.AddComponent<DynamicSismograph>();
            (graph.lineRenderer, graph.scrollingSpeed, graph.length) = (trail = pen.AddComponent<LineRenderer>(), new Vector3(0.1f, 0f, 0f), 10f);
        });
        foreach (string e in new[] { "pulse1", "pulse2", "pulse1" }) pump.onEvent(e);   // the third comes while one waits: dropped
        frames(150);
        Assert.Equal("state-pulse2", st(pump.sismo));
        float[] y = Enumerable.Range(0, trail.positionCount).Select(i => trail.GetPosition(i).y).ToArray();
        // Local maxima above 0.5, with >= on the left so a flat top counts once at its last point:
        // for y = 0, 1, 2, 2, 1 only index 3 qualifies. Rounding to one decimal lets 1.98 match
        // 2.0.
        var peaks = Enumerable.Range(1, y.Length - 2).Where(i => y[i] > 0.5f && y[i] >= y[i - 1] && y[i] > y[i + 1]).Select(i => Math.Round(y[i], 1));
        Assert.Equal(new[] { 2.0, 1.0 }, peaks);          // newest first
        Assert.True(trail.GetPosition(y.Length - 1).x > 4f, "the trail did not scroll");
    }

    /// <summary>
    /// Three rotation wheels drive the gameplay wave toward the target wave, which the cortex's
    /// default state sets to 0.5 on every parameter. A checker in that state compares both waves,
    /// and the test expects the feedback to move through winning to won once each wheel is turned
    /// half way.
    /// </summary>
    [Fact]
    public void J34_wheels_turned_to_the_target_wave_win_the_cortex_and_copy_it()
    {
        PropBase cortex = null, feedback = null;
        MachineSoundWaveTarget target = null;
        MachineSoundWaveGameplay player = null;
        load(l =>
        {
            T wave<T>() where T : MachineSoundWave { GameObject go = child(l, "wave"); child(go, "mesh").AddComponent<MeshRenderer>(); return go.AddComponent<T>(); }
            target = wave<MachineSoundWaveTarget>();
            EngineRange[] er = new[] { "ampl", "sync", "freq" }.Select(n => child(l, n).AddComponent<EngineRange>()).ToArray();
            (target.erAmpl, target.erSync, target.erFreq) = (er[0], er[1], er[2]);
            player = wave<MachineSoundWaveGameplay>();
            // Wheels at y -4, -1.5 and 1 go to amplitude, frequency and sync; boxes 2.2 wide, 2.5
            // apart, leave a gap between wheels.
            var w = new[] { -4f, -1.5f, 1f }.Select(y => box<InteractorRotationLimit>(l, new Vector2(0f, y), 2.2f)).ToArray();
            (player.wave_target, player.wheelAmpl, player.wheelFreq, player.wheelSync) = (target, w[0], w[1], w[2]);
            feedback = props(l, new[] { "prop-feedback" }, "default")[0];
            state(feedback, "state-winning").AddComponent<PropWait>().waitingTime = 0.3f;
            // Child 1 of the feedback is taken as its winning state, so after the 0.3 wait it
            // steps on to the next state, the held state-won.
            feedback.transform.GetChild(1).gameObject.AddComponent<PropChangeStateNext>();
            hold(feedback, "state-won");
            cortex = props(l, new[] { "prop-cortex" }, "default", "solved")[0];
            // Child 0 of the cortex carries the PropWait that hold adds, so it is one of its held
            // states; zeroing that wait and adding PropChangeStateNext lets it move on instead of
            // holding.
            GameObject d = cortex.transform.GetChild(0).gameObject;
            var setup = d.AddComponent<PropCortexWaveSetup>();
            (setup.wave_target, setup.wave_gameplay) = (target, player);
            setup.wave_target_setup = new PropCortexWaveSetup.PropCortexWaveSetupData { amplitude = 0.5f, frequence = 0.5f, offset = 0.5f, speed = 0.5f };
            var checker = d.AddComponent<PropCortexWaveChecker>();
            (checker.wave_target, checker.wave_gameplay, checker.solvedFeedback, checker.dark_values, checker.light_values) = (target, player, feedback, new float[4], new float[4]);
            d.AddComponent<PropChangeStateNext>();
            d.GetComponent<PropWait>().waitingTime = 0f;
        });
        frames(60);
        Assert.Equal("state-default", st(feedback));     // the waves differ
        Assert.Equal(0.5f, target.erFreq.getAim(), 2);
        // Wheels are turned in the order amplitude, frequency, sync, each released before the next
        // is pressed.
        foreach (float y in new[] { -4f, -1.5f, 1f }) { turn(new Vector2(0f, y), 90f, 135f); release(); }   // each wheel half way
        until(() => cortex.isAtState("solved"), 90);
        Assert.Equal("state-won", st(feedback));
        Assert.Equal(0.5f, player.getFreqProgress(), 2);
        Assert.Equal(0.4f, player.getRealOffsetProgress(), 2);
    }

    /// <summary>
    /// Slots 0, 0.5 and 1 start holding a, b and c; each event names a selector, which trades
    /// places with the one on the next slot, the last slot wrapping to the first. Trace: a at slot
    /// 0 swaps with b, giving bac; a at slot 1 swaps with c, giving bca; a at slot 2 wraps and
    /// swaps with b, giving acb; c at slot 1 swaps with b, giving abc.
    /// </summary>
    [Fact]
    public void J35_a_pressed_selector_swaps_places_with_the_one_on_the_next_slot()
    {
        MachineSelectorOrder selector = null;
        EngineRange[] ranges = new EngineRange[3];
        float[] slots = { 0f, 0.5f, 1f };
        load(l =>
        {
            selector = logic<MachineSelectorOrder>(l, "prop-selector", "default");
            selector.engineRangeTargets = slots;
            selector.selectorOrderParameters = new[] { "a", "b", "c" }.Select((n, i) =>
            {
                PropBase p = props(l, new[] { "prop-sel-" + n }, "default")[0];
                ranges[i] = child(p.gameObject, "range").AddComponent<EngineRange>();
                ranges[i].startAt = slots[i];
                for (int k = 0; k < 3; k++)
                {
                    // Instant transitions put each range at its slot value at once, so four frames
                    // after an event are enough to read the order.
                    var set = state(p, "state-slot" + k).AddComponent<PropEngineRangeSetProgress>();
                    (set.engineRange, set.rangeValueTarget, set.transitionType) = (ranges[i], slots[k], eTransfertType.Instant);
                }
                return new MachineSelectorOrder.SelectorOrderParameters { name = n, range = ranges[i],
                    stateOrders = Enumerable.Range(0, 3).Select(k => new PropStatePicker { propName = "sel-" + n, stateName = "slot" + k }).ToArray() };
            }).ToArray();
        });
        // Sorts the three ranges by progress: a at 0.5, b at 0 and c at 1 gives "bac".
        string order() => string.Concat(Enumerable.Range(0, 3).OrderBy(i => ranges[i].getProgress()).Select(i => "abc"[i]));
        // Select is lazy: events fire and frames step only when Assert.Equal enumerates seen; a
        // second enumeration would replay them.
        var seen = new[] { "a", "a", "a", "c" }.Select(e => { selector.onEvent(e); frames(4); return order(); });
        Assert.Equal(new[] { "bac", "bca", "acb", "abc" }, seen);   // the last slot goes round to the first
    }

    /// <summary>
    /// The tapis's default state runs a looping PropPhysicAnim carrying the item from the origin
    /// toward x 4, and its interruption names the hand at grab. The test expects the item to move,
    /// stop within 2 frames of the grab, stay exactly still for 20 frames, and move again once the
    /// hand is back at default.
    /// </summary>
    [Fact]
    public void J36_the_conveyor_pauses_while_a_prop_is_at_its_interrupting_state()
    {
        PropBase hand = null, item = null;
        load(l =>
        {
            hand = props(l, new[] { "prop-hand" }, "default", "grab")[0];
            item = props(l, new[] { "prop-item" }, "default")[0];
            var tapis = logic<MachineTapis>(l, "prop-tapis");
            // This state is made directly rather than by hold, so it has no PropWait.
            var belt = state(pb(tapis), "state-default").AddComponent<PropPhysicAnim>();
            belt.targets = new System.Collections.Generic.List<PropBase> { item };
            set(belt, "positions", new Vector3[] { Vector3.zero, new Vector3(4f, 0f, 0f) });
            set(belt, "loop", true);
            set(tapis, "myAnim", belt);
            set(tapis, "interruptions", new[] { new MachineTapis.InterruptorParam { propName = "hand", propState = "grab" } });
        });
        frames(20);
        Assert.True(item.transform.position.x > 0.1f, "the belt did not carry its item");
        hand.queueState("grab");
        frames(2);
        float held = item.transform.position.x;
        frames(20);
        Assert.Equal(held, item.transform.position.x);
        hand.queueState("default");
        frames(20);
        Assert.True(item.transform.position.x > held + 0.1f, "the belt did not resume");
    }

    /// <summary>
    /// Pieces are sprite prefabs under the generator, 200 and 100 pixels wide at 100 pixels per
    /// unit, so the mucosa is 2 units wide and the geyser 1. The test expects eight pieces in a row
    /// with the mucosa prefab first, all scrolling left, and a piece passing the left edge to come
    /// back at the right end.
    /// </summary>
    [Fact]
    public void J37_the_mucosa_strip_scrolls_left_end_to_end_and_brings_the_pieces_leaving_back_on_the_right()
    {
        MuqueuseGenerator generator = null;
        load(l =>
        {
            generator = child(l, "generator").AddComponent<MuqueuseGenerator>();
            GameObject piece(int pixels)   // 1 unit wide for 100 pixels
            {
                GameObject go = child(generator.gameObject, "piece" + pixels);
                child(go, "look").AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(pixels, 100), new Rect(0, 0, pixels, 100), Vector2.one / 2);
                return go;
            }
            (generator.prefab_muqueuse, generator.prefab_geyser) = (piece(200), piece(100));
        });
        Transform first = generator.prefab_muqueuse.transform;
        // The strip is read as the parents of every SpriteRenderer under the generator, sorted
        // left to right.
        Transform[] strip() => generator.GetComponentsInChildren<SpriteRenderer>().Select(r => r.transform.parent).OrderBy(t => t.position.x).ToArray();
        Assert.Equal(8, strip().Length);
        Assert.Same(first, strip()[0]);
        frames(60);                                         // 4 units to the left: the first piece went past -2
        Transform[] pieces = strip();
        Assert.Same(first, pieces[^1]);
        for (int i = 1; i < pieces.Length; i++)             // still end to end
            Assert.Equal(1.5f, pieces[i].position.x - pieces[i - 1].position.x, 3);
        frames(300);
        Assert.InRange(strip()[0].position.x, -2.1f, 0f);  // the strip stays in view
        Assert.DoesNotContain(logs, g => g.Contains("SAFE"));
    }

    // an ossicles machine whose prop holds a wheel at c and a progress bar; the new version takes its levels in degrees
    static T ossicles<T>(GameObject l, Vector2 c, params (float, Rot)[] ld) where T : MachineLogic
    {
        // Every ossicles prop gets default, reset and done states, a 3-wide rotation wheel at c
        // and a progress bar on a child. For OssiclesMachine the direction is cast between the two
        // RotationType enums by underlying value, so their members must line up.
        // OssiclesMachineNew also gets a tolerance of 20, a reset tolerance of 30 and a vibrate
        // prop.
        T m = logic<T>(l, "prop-" + typeof(T).Name, "default", "reset", "done");
        var (wheel, bar, feedback) = (box<InteractorRotation>(m.gameObject, c, 3f), child(m.gameObject, "bar").AddComponent<EngineRange>(), child(l, "feedback").transform);
        if (m is OssiclesMachine o)
            (o.interactor, o.progress, o.trFeedback, o.ld) = (wheel, bar, feedback, ld.Select(t => new OssiclesMachine.OssicleLevel { targetedAngle = t.Item1, type = (OssiclesMachine.RotationType)t.Item2 }).ToArray());
        if (m is OssiclesMachineNew n)
            (n.interactor, n.progress, n.trFeedback, n.tolerance, n.resetTolerance, n.propVibrate, n.ld) = (wheel, bar, feedback, 20f, 30f,
                props(l, new[] { "prop-vibrate" }, "default", "vibrate-1", "vibrate-2")[0], ld.Select(t => new OssiclesMachineNew.OssicleLevel { targetedAngle = t.Item1, type = t.Item2 }).ToArray());
        return m;
    }

    /// <summary>
    /// The first machine takes its levels as fractions of a turn, the second in degrees; each is
    /// turned through every level in that level's direction and released, and should then be done.
    /// </summary>
    [Fact]
    public void J38_ossicles_turned_to_each_level_angle_in_its_direction_fill_the_bar_and_are_done()
    {
        OssiclesMachine first = null;
        OssiclesMachineNew second = null;
        Vector2 c1 = new Vector2(0f, 3f), c2 = new Vector2(0f, -3f);
        load(l =>
        {
            first = ossicles<OssiclesMachine>(l, c1, (0.5f, Rot.Counterclockwise), (0.25f, Rot.Clockwise));   // fractions of a turn
            second = ossicles<OssiclesMachineNew>(l, c2, (180f, Rot.Counterclockwise), (90f, Rot.Clockwise), (270f, Rot.Counterclockwise));
        });
        turn(c1, 45f, 90f, 135f, 150f);                    // level 1: near half a turn counter-clockwise
        // One of two levels done puts the bar at 0.5.
        Assert.Equal(0.5f, first.progress.getAim(), 3);
        move(at(c1, 135f));                                 // level 2, clockwise: a quarter of its way
        // 0.625 is 0.5 plus a quarter of the remaining half, after 15 degrees back clockwise from
        // 150.
        Assert.Equal(0.625f, first.progress.getAim(), 3);
        move(at(c1, 120f));
        release();
        Assert.Equal("state-done", st(first));

        turn(c2, 90f, 170f, 100f, 200f);
        // Read as wheel positions, 170 and 100 lie within 20 degrees of the 180 and 90 levels, and
        // the later 265 lies within 20 of 270.
        Assert.Equal("state-vibrate-2", st(second.propVibrate));
        Assert.Equal(0.87f, second.progress.getAim(), 2);
        move(at(c2, 265f));
        release();
        frames(2);
        Assert.Equal("state-done", st(second));
    }

    [Fact]
    public void ossicles_turned_back_inside_their_sector_lower_the_bar_and_outside_it_reset()
    {
        OssiclesMachineNew m = null;
        load(l => m = ossicles<OssiclesMachineNew>(l, Vector2.zero, (180f, Rot.Counterclockwise)));
        turn(Vector2.zero, 90f);
        // Both bar values equal the turned angle over 180, divided by 3: 90 gives 1/6 and 60 gives
        // 1/9.
        Assert.Equal(0.5f / 3f, m.progress.getAim(), 3);
        move(at(Vector2.zero, 60f));                       // the wrong way, still inside: no life lost
        Assert.Equal(1f / 9f, m.progress.getAim(), 3);
        Assert.Equal("state-default", st(m));
        move(at(Vector2.zero, -20f));                      // the wrong way outside: more than its 30 degrees of tolerance
        release();
        Assert.Equal("state-reset", st(m));
        Assert.Equal(0f, m.progress.getAim());
        // The reset also zeroes the wheel's accumulated angle.
        Assert.Equal(0f, m.interactor._realTotalAngle);
    }

    [Fact]
    public void a_seismograph_pen_standing_still_draws_no_growing_trail()
    {
        LineRenderer trail = null;
        load(l =>
        {
            GameObject pen = child(l, "pen");
            var graph = pen.AddComponent<DynamicSismograph>();
            (graph.lineRenderer, graph.scrollingSpeed) = (trail = pen.AddComponent<LineRenderer>(), Vector3.zero);
        });
        frames(60);
        // With zero scroll speed and a pen that never moves, 60 frames must leave at most one
        // point in the trail.
        Assert.True(trail.positionCount <= 1, "trail points: " + trail.positionCount);
    }

    /// <summary>
    /// Three machines at separate centres: the first needs 270 degrees and then a further
    /// counter-clockwise quarter but is dragged back 110 degrees; the second needs half a turn,
    /// then 0.95 of one; the third needs 180 degrees.
    /// </summary>
    [Fact]
    public void ossicles_find_their_target_across_a_whole_turn_and_past_it_lose_life_only_the_wrong_way_and_rest_while_reset()
    {
        OssiclesMachine wrong = null, near = null;
        OssiclesMachineNew quick = null;
        Vector2 c1 = new Vector2(0f, 3f), c2 = new Vector2(0f, -3f), c3 = new Vector2(3f, 0f);
        load(l =>
        {
            wrong = ossicles<OssiclesMachine>(l, c1, (0.75f, Rot.Counterclockwise), (0.25f, Rot.Counterclockwise));   // its way wraps past zero
            near = ossicles<OssiclesMachine>(l, c2, (0.5f, Rot.Counterclockwise), (0.95f, Rot.Counterclockwise));
            quick = ossicles<OssiclesMachineNew>(l, c3, (180f, Rot.Counterclockwise));
        });
        turn(c1, 90f, 180f, 260f);                         // level 2 starts at 260 degrees
        move(at(c1, 220f));                                 // back clockwise, the wrong way: 110 degrees, more than a quarter turn
        move(at(c1, 180f));
        move(at(c1, 150f));
        release();
        Assert.Equal("state-reset", st(wrong));
        // Pressed at 0 and dragged to 60 while the reset runs.
        turn(c1, 30f, 60f);                                 // turned while the reset runs: not counted
        release();
        Assert.Equal(0f, wrong.progress.getAim());

        // 330 degrees is about 0.917 of a turn, 0.033 short of 0.95.
        turn(c2, 45f, 90f, 135f, 150f, 200f, 250f, 300f, 330f);   // within a tenth of a turn below 0.95
        release();
        Assert.Equal("state-done", st(near));

        // The move from 90 to 210 ends 30 degrees past 180.
        turn(c3, 90f, 210f);                                // past 180 in one move, beyond its 20 degrees of tolerance
        release();
        frames(2);
        Assert.Equal("state-done", st(quick));
    }
}
