/*
 * Builds small machine levels in code and checks MachineLogic subclasses together with the prop
 * modules that talk to them: events pushed from prop states, logic properties added, removed,
 * checked and counted, and machines driven by events, taps and engine ranges. The sender helper
 * makes a prop whose state-<event> states each push one event to a logic, so queueing a state is
 * how a test fires an event. Gate records each event it is given and counts its eventDone calls,
 * and flow lays a TransformSystemFlow along a three point path. Each test fills its locals in
 * Game.load, then steps frames and asserts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Check = PropCheckLogicProperties;
using Change = PropChangeLogicsProperties;

// [machines-1] J23-J29: the machine logic base and its modules, then the first machines, fed by events and touches
public class Machines1Tests
{
    // a logic that is done once it holds "open", counting its calls to eventDone
    class Gate : MachineLogic
    {
        /// <summary>
        /// Counts the calls to eventDone, so a test can check that a finished logic called it only
        /// once.
        /// </summary>
        public int dones;
        public List<string> heard = new List<string>();
        /// <summary>
        /// The base handling runs first, then the event id is recorded, so heard lists every event
        /// in the order it arrived.
        /// </summary>
        public override void eventSolving(string eventId) { base.eventSolving(eventId); heard.Add(eventId); }
        public override bool isDone() => hasProperty("open");
        public override void eventDone() { base.eventDone(); dones++; }
    }

    // states that hold (a long wait)
    static void hold(PropBase prop, params string[] states)
    {
        // Adds one state-<name> per name, each parked on a 100 second wait, in the order given.
        foreach (string s in states) Game.state(prop, "state-" + s).AddComponent<PropWait>().waitingTime = 100f;
    }

    // a prop holding its default state, with the logic T on it
    static T logic<T>(GameObject level, string name) where T : MachineLogic
    {
        // The logic is added to the same object as the prop, whose default state holds.
        PropBase prop = Game.prop(level, name);
        hold(prop, "default");
        return prop.gameObject.AddComponent<T>();
    }

    static T on<T>(GameObject parent, string name) where T : Component => Game.child(parent, name).AddComponent<T>();

    /// <summary>
    /// Takes any component and builds the range under that component's object, so a prop, a logic
    /// or a transform can serve as the parent.
    /// </summary>
    static EngineRange range(Component parent, string name, float start = 0f)
    {
        EngineRange r = on<EngineRange>(parent.gameObject, name);
        r.startAt = start;
        return r;
    }

    // a prop "prop-sender" whose states state-<event> each send that event to the logic (then end), as a level's buttons do
    static PropBase sender(GameObject level, MachineLogic logic, params string[] events)
    {
        PropBase prop = Game.prop(level, "prop-sender");
        hold(prop, "default");
        foreach (string e in events)
        {
            // Each event gets a state of its own whose only module sends it to this one logic.
            var send = Game.state(prop, "state-" + e).AddComponent<PropSendEventToLogics>();
            (send.logics, send.eventName) = (new[] { logic }, e);
        }
        return prop;
    }

    /// <summary>
    /// Two frames give the queued state time to run and deliver its event before the caller
    /// asserts.
    /// </summary>
    static void send(PropBase sender, string e) { sender.queueState(e); Game.frames(2); }

    /// <summary>
    /// Builds one change entry for one property of one logic; without a type given it adds the
    /// property.
    /// </summary>
    static void change(GameObject state, MachineLogic logic, string property, Change.PropertyChangeType type = Change.PropertyChangeType.ADD) =>
        state.AddComponent<Change>().properties = new[] { new Change.ChangeLogicInfo { logic = logic, infos = new[] { new Change.PropertyInfo { propertyName = property, changeType = type } } } };

    /// <summary>
    /// Turns each (name, have) pair into a HAVE or NOT_HAVE check on the given logic.
    /// </summary>
    static Check.PropertyCheckInfo having(MachineLogic logic, params (string name, bool have)[] ps) => new Check.PropertyCheckInfo
    {
        logic = logic,
        properties = ps.Select(p => new Check.PropertyPossessionInfo { propertyName = p.name, changeType = p.have ? Check.PropertyPossessionType.HAVE : Check.PropertyPossessionType.NOT_HAVE }).ToArray()
    };

    [Fact]
    public void J23_an_event_becomes_a_property_that_modules_check_and_change_and_the_done_logic_calls_eventDone_once()
    {
        Gate gate = null;
        PropBase lever = null;
        Game.load(l =>
        {
            PropBase prop = Game.prop(l, "prop-gate");
            gate = prop.gameObject.AddComponent<Gate>();
            // The gate's default state adds "rust" to the logic as soon as it runs, then holds.
            GameObject rusty = Game.state(prop, "state-default");
            change(rusty, gate, "rust");
            rusty.AddComponent<PropWait>().waitingTime = 100f;
            lever = Game.prop(l, "prop-lever");
            hold(lever, "default");
            GameObject pull = Game.state(lever, "state-pull");
            // Sends "open", which the asserts later find among the gate's properties.
            var send = pull.AddComponent<PropSendEventToLogics>();
            (send.logics, send.eventName) = (new MachineLogic[] { gate }, "open");
            // At this point the gate holds "open" but not "oiled", so the second entry is invalid
            // and this check passes.
            var check = pull.AddComponent<Check>();   // passes on an invalid entry
            (check.checkType, check.infos) = (Check.PropertyCheckType.AT_LEAST_ONE_INVALID, new[] { having(gate, ("open", true)), having(gate, ("oiled", true)) });
            // Runs before "oiled" is added below, so "open" without "oiled" passes; placed after
            // that change, it would fail.
            pull.AddComponent<Check>().infos = new[] { having(gate, ("open", true), ("oiled", false)) };
            change(pull, gate, "oiled");
            change(pull, gate, "rust", Change.PropertyChangeType.REMOVE);
            // After "oiled" is added and "rust" removed, the gate holds exactly two properties,
            // "open" and "oiled", which the count requires.
            var count = pull.AddComponent<PropCheckLogicPropertyCount>();
            (count.logic, count.comparisonType, count.count) = (gate, MathTools.eComparisonType.Equal, 2);
            pull.AddComponent<PropChangeStateNext>();
            hold(lever, "done");
        });
        Game.frames(5);
        // Before the lever is pulled the gate lacks "open", so isDone is false and eventDone has
        // not been called.
        Assert.True(gate.isPlaying() && gate.dones == 0);
        Assert.Equal(new[] { "rust" }, gate.getProperties());
        lever.queueState("pull");
        Game.until(() => lever.isAtState("done"), 10);
        Assert.Equal(new[] { "open" }, gate.heard);
        // Both the event and the change modules have acted: "open" and "oiled" are present and
        // "rust" is gone.
        Assert.True(gate.sameProperties(new List<string> { "oiled", "open" }));
        // Ten more frames with the gate still done must not raise the count past one.
        Game.frames(10);
        Assert.Equal(1, gate.dones);
    }

    static void tap(Vector2 world)
    {
        // Converts the world point to the screen through Camera.main, so taps land where the
        // colliders are in the world.
        Host.touchBegin(0, Camera.main.WorldToScreenPoint(world));
        Game.frames(2);
        Host.touchEnd(0);
        Game.frames(2);
    }

    [Fact]
    public void J23_tap_combo_sends_a_tap_per_release_over_its_input_and_ends_after_a_pause()
    {
        Gate heart = null;
        PropBase drum = null;
        Game.load(l =>
        {
            heart = logic<Gate>(l, "prop-heart");
            drum = Game.prop(l, "prop-drum");
            GameObject s = Game.state(drum, "state-default"), button = Game.child(s, "button");
            button.layer = LayerMask.NameToLayer("input");
            // A default 1 by 1 box at the origin: taps at (0, 0) land on the button and taps at
            // (3, 3) miss it.
            button.AddComponent<BoxCollider2D>();
            var combo = s.AddComponent<PropTapCombo>();
            (combo.input, combo.eventTarget, combo.timerReset) = (button.AddComponent<InteractorButton>(), heart, 0.5f);
            s.AddComponent<PropChangeStateNext>();
            hold(drum, "calm");
        });
        // Three taps on the button and one beside it should give three "tap" events, one for each
        // release over the input.
        for (int i = 0; i < 3; i++) tap(Vector2.zero);
        tap(new Vector2(3f, 3f));
        Assert.Equal(new[] { "tap", "tap", "tap" }, heart.heard);
        // With no tap for the 0.5 s of timerReset the combo ends, and Next moves the drum on to
        // state-calm.
        Game.until(() => drum.isAtState("calm"), 20);
        tap(Vector2.zero);
        // The combo's state is over, so a tap on the button no longer sends anything.
        Assert.Equal(3, heart.heard.Count);
        Game.load(l => { });   // the level unloaded, its combo no longer listens to the bridge
        // The null-coalescing fallback covers a bridge that has no listeners at all once the level
        // is gone.
        Assert.DoesNotContain(InputTouchBridge.get().onRelease?.GetInvocationList() ?? new System.Delegate[0], d => d.Target is PropTapCombo);
    }

    [Fact]
    public void J23_prop_copy_makes_a_live_copy_of_its_reference_prop_under_itself()
    {
        PropBase template = null;
        Transform copier = null;
        Game.load(l =>
        {
            template = Game.prop(l, "prop-tile");
            // The template's default state would move it on to lit, but the template is switched
            // off below, so it never runs.
            Game.state(template, "state-default").AddComponent<PropChangeStateLocal>().stateName = "lit";
            hold(template, "lit");
            template.gameObject.SetActive(false);
            copier = Game.child(l, "copier").transform;
            copier.position = new Vector3(2f, 1f, 0f);
            // The copier sits at (2, 1) and refers to the inactive template it is meant to copy.
            copier.gameObject.AddComponent<PropCopyOlfactif>().propRef = template;
        });
        PropBase copy = copier.GetComponentInChildren<PropBase>();
        // The copy is found as a child of the copier and placed at the copier's position.
        Assert.Equal(copier.position, copy.transform.position);
        Game.until(() => copy.isAtState("lit"), 10);
        // The copy runs its states, but the inactive template never started, so it has no current
        // state.
        Assert.Null(template.getCurrentState());
    }

    [Fact]
    public void J24_heartbeat_plays_bim_bam_boom_by_its_curves_and_resets_on_event()
    {
        PropBase heart = null, buttons = null;
        EngineRange progress = null;
        Game.load(l =>
        {
            heart = Game.prop(l, "prop-heart");
            hold(heart, "bim", "bam", "boom");
            var beat = heart.gameObject.AddComponent<MachineLogicHeartBimBamBoom>();
            // Three constant curves set to 0.2, 0.4 and 0.4, matching the 0.2 s, 0.4 s and 0.4 s
            // the wait below allows for the bim, bam and boom steps.
            beat.lerps = new[] { 0.2f, 0.4f, 0.4f }.Select(d => AnimationCurve.Constant(0f, 1f, d)).ToArray();
            beat.rangeSpeed = range(heart, "range-speed", 0.5f);
            progress = beat.rangeProgress = range(heart, "range-progress");
            buttons = sender(l, beat, "reset");
        });
        // 13 frames are about 0.43 s at 30 a second, just over the longest step, and the sequence
        // covers a full cycle back to bam.
        foreach (string st in new[] { "bam", "boom", "bim", "bam" }) Game.until(() => heart.isAtState(st), 13);   // 0.2s, 0.4s, 0.4s
        Game.frames(2);
        // Bam starts at 0.2 of the 1 s cycle the three steps make up, and the two extra frames add
        // about 0.07, inside the 0.2 to 0.35 window.
        Assert.InRange(progress.getProgress(), 0.2f, 0.35f);
        send(buttons, "reset");
        // The reset event sends the heart back to bim within two frames, and its progress restarts
        // near 0.
        Game.until(() => heart.isAtState("bim"), 2);
        Assert.InRange(progress.getProgress(), 0f, 0.15f);
    }

    [Fact]
    public void J25_heart_rhythm_check_judges_the_furthest_forward_oscillation()
    {
        PropBase[] osc = null;
        PropBase feedback = null, buttons = null;
        Game.load(l =>
        {
            // Two oscillation props, prop-osc-0 and prop-osc-1, whose animation timers sit at 0.5
            // and 0.95.
            osc = new[] { 0.5f, 0.95f }.Select((at, i) =>
            {
                PropBase p = Game.prop(l, "prop-osc-" + i);
                hold(p, "forward", "disable-and-wait");
                range(p, "range-anim-timer", at);
                return p;
            }).ToArray();
            feedback = Game.prop(l, "prop-feedback");
            hold(feedback, "idle", "ok", "bad");
            var guitar = logic<MachineLogicHeartGuitarHero>(l, "prop-guitar");
            guitar.oscilationsName = "osc";
            (guitar.stateOK, guitar.stateBAD) = (new PropStatePicker { propName = "feedback", stateName = "ok" }, new PropStatePicker { propName = "feedback", stateName = "bad" });
            guitar.validRange = new Vector2(0.4f, 0.9f);
            buttons = sender(l, guitar, "check");
        });
        // The oscillation furthest forward is at 0.95, outside the valid range of 0.4 to 0.9, so
        // it gets disabled and the feedback goes to bad.
        send(buttons, "check");
        Assert.True(osc[1].isAtState("disable-and-wait") && osc[0].isAtState("forward") && feedback.isAtState("bad"));
        // With osc-1 out of the way, osc-0 at 0.5 is furthest forward and inside the range, so the
        // feedback goes to ok.
        send(buttons, "check");
        Assert.True(osc[0].isAtState("disable-and-wait") && feedback.isAtState("ok"));
    }

    [Fact]
    public void J26_graph_scrolls_the_curve_of_its_property_and_the_needle_follows_it()
    {
        (Transform needle, Transform pivot, EngineRange value, PropBase buttons) = (null, null, null, null);
        Game.load(l =>
        {
            var graph = logic<MachineLogicGraph>(l, "prop-graph");
            pivot = graph.graphPivot = Game.child(graph.gameObject, "graph").transform;
            graph.refCurveSpriteRenderer = on<SpriteRenderer>(pivot.gameObject, "curve");
            needle = graph.needlePivot = Game.child(graph.gameObject, "needle").transform;
            needle.position = new Vector3(-3f, 0f, 0f);
            graph.needleHeadPivot = Game.child(needle.gameObject, "head").transform;
            value = graph.needleRange = range(graph, "range-needle");
            // A 100 by 100 texture shared by both curves.
            Sprite sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            // Two properties, each with one constant curve, at 0.2 for "low" and 0.8 for "high".
            foreach (var (property, v) in new[] { ("low", 0.2f), ("high", 0.8f) })
            {
                var d = ScriptableObject.CreateInstance<GraphCurveData>();
                (d.sprite, d.curve) = (sprite, AnimationCurve.Constant(0f, 1f, v));
                graph.propertyGraphData.Add(new MachineLogicGraph.PropertyGraphData { property = property, curves = new[] { d } });
            }
            buttons = sender(l, graph, "high");
        });
        Game.frames(10);
        // With no property on the logic no curve is shown, and the needle range is expected at
        // 0.5.
        Assert.Equal(0.5f, value.getProgress(), 3);   // no property : no curve
        send(buttons, "high");
        Game.frames(10);
        Assert.Equal(0.8f, value.getProgress(), 3);
        // The needle starts at x = -3, left of the graph, and its right axis tilting upward shows
        // it turned toward the curve.
        Assert.True(needle.right.y > 0.05f, "the needle does not point up to the curve: " + needle.right);
        // Exactly one curve renderer is expected to be enabled, the one for "high".
        Transform curve = pivot.GetComponentsInChildren<SpriteRenderer>().Single(r => r.enabled).transform;
        float x = curve.localPosition.x;
        Game.frames(6);
        // Six frames at about 30 a second are 0.2 s, which at one unit a second move the curve 0.2
        // units.
        Assert.Equal(x + 0.2f, curve.localPosition.x, 2);   // one unit a second
    }

    // a flow of sprites along a straight path, only carrying the particles given to it unless it emits
    static TransformSystemFlow flow(GameObject parent, string name, Vector3 from, Vector3 to, bool emit = false)
    {
        GameObject go = Game.child(parent, name);
        // Three points, at the start, the middle and the end, give the Catmull-Rom path a straight
        // line; their scale is set to zero.
        foreach (Vector3 p in new[] { from, (from + to) / 2f, to })
        {
            Transform t = Game.child(go, "p").transform;
            (t.position, t.localScale) = (p, Vector3.zero);
        }
        go.AddComponent<HomoMachina.PathCatmullRom>().updatePath();
        var f = go.AddComponent<TransformSystemFlow>();
        f.container = Game.child(parent, name + "-items").transform;
        (f.startSpeed, f.speedVariance, f.ParticleColor) = (10f, 0f, new Gradient());
        // A flow that does not emit is stopped right away, so it only moves particles handed to it
        // by the machine.
        if (!emit) f.stop();
        return f;
    }

    [Fact]
    public void J27_lung_door_fills_its_boxes_from_the_red_flow_and_lets_blue_out_when_pressed()
    {
        (MachineLogicLungsParticleFlow lungs, MachineLogicLungsParticleFlow.doorLungs door) = (null, null);
        Game.load(l =>
        {
            lungs = logic<MachineLogicLungsParticleFlow>(l, "prop-lungs");
            (lungs.maxPartBox1, lungs.maxPartBox2, lungs.conversionDelay, lungs.NumberOfConversionPerCycle, lungs.progressionDecreasePerSecond) = (40, 5, 0.5f, 1, 0.05f);
            // The red flow runs up the y axis through the origin, crossing the door's 2 by 2
            // collider, and emits from the start.
            lungs.flowAll = flow(l, "red", new Vector3(0, -5), new Vector3(0, 5), true);
            // The blue flow sits at x = 6 and never emits, so any active particle in its container
            // was let out by the door.
            lungs.flowAllBlue = flow(l, "blue", new Vector3(6, 5), new Vector3(6, -5));
            GameObject d = Game.child(l, "door");
            // Places the door's sub-flows one after another along the x axis, from 1 to 6.
            Vector3 x(float v) => new Vector3(v, 0f);
            door = new MachineLogicLungsParticleFlow.doorLungs
            {
                collider = d.AddComponent<BoxCollider2D>(),
                flowDoor = flow(d, "in", x(1), x(3)),
                box1 = on<ParticleSystem>(d, "box1"),
                box2 = on<ParticleSystem>(d, "box2"),
                transitionFlowRed = flow(d, "to-red", x(3), x(4)),
                transitionFlowBlue = flow(d, "to-blue", x(4), x(5)),
                flowDoorOut = flow(d, "out", x(5), x(6)),
                rangeProgression = range(d.transform, "progress"),
                box1Filling = range(d.transform, "box1-filling"),
                box2Filling = range(d.transform, "box2-filling"),
                propDoorOut = Game.prop(d, "prop-door-out"),
            };
            ((BoxCollider2D)door.collider).size = new Vector2(2f, 2f);
            hold(door.propDoorOut, "closed", "pressed");
            lungs.doors = new[] { door };
        });
        // Counts the active children of the blue flow's container.
        int blue() => lungs.flowAllBlue.container.Cast<Transform>().Count(t => t.gameObject.activeSelf);
        // 75 frames, about 2.5 s, give the door time to fill its first box and start the second.
        Game.frames(75);
        Assert.InRange(door.box1.particleCount, 21, 40);   // more than the 20 of a box sized by the second box
        Assert.True(door.box1Filling.getProgress() > 0.5f && door.box2.particleCount > 0 && door.rangeProgression.getProgress() > 0.2f);
        // No blue particle leaves while the door-out prop is still closed.
        Assert.Equal(0, blue());
        door.propDoorOut.queueState("pressed");
        Game.frames(10);
        Assert.True(blue() > 0, "no blue particle let out");
    }

    [Fact]
    public void J28_bertha_worker_carries_boxes_on_taps_and_drops_them_in_their_target_room()
    {
        PropBase camera = null, buttons = null;
        PropBase[] boxes = null;
        (Transform hands, MachineLogicMemoryBertha bertha) = (null, null);
        Game.load(l =>
        {
            bertha = logic<MachineLogicMemoryBertha>(l, "prop-bertha");
            (bertha.propBoxName, bertha.propWorkerName) = ("box", "worker");
            // The first box belongs in room 1, the second in room 2.
            bertha.boxes = new[] { new BerthaBoxe { targetRoom = 1 }, new BerthaBoxe { targetRoom = 2 } };
            boxes = new[] { 0, 1 }.Select(i => Game.prop(l, "prop-box" + i)).ToArray();
            foreach (PropBase box in boxes) hold(box, "idle", "isDone");
            // The second box waits at x = 5, away from the first.
            boxes[1].transform.position = new Vector3(5f, 0f, 0f);
            // The worker's path goes through rooms 0, 1 and 2 in that order.
            bertha.workers = new[] { new BerthaWorker { path = new[] { 0, 1, 2 } } };
            PropBase worker = Game.prop(l, "prop-worker0");
            hold(worker, "default");
            range(worker, "range-anim");
            // The worker's animation prop is nested under a child named "worker", and its
            // transform serves as the hands that boxes snap to.
            PropBase anim = Game.prop(Game.child(worker.gameObject, "worker"), "prop-workerAnim");
            hold(anim, "default");
            hands = anim.transform;
            hands.position = new Vector3(-3f, 2f, 0f);
            bertha.cameraControl = camera = Game.prop(l, "prop-camera");
            hold(camera, "default", "go-left-to-middle", "go-to-right");
            buttons = sender(l, bertha, "tap-0");
        });
        Game.frames(25);
        // After 25 frames the first box sits exactly on the hands, meaning it was grabbed.
        Assert.Equal(hands.position, boxes[0].transform.position);   // grabbed in its room
        send(buttons, "tap-0");
        Game.until(() => boxes[0].isAtState("isdone"), 30);
        Assert.True(camera.isAtState("go-left-to-middle"));
        // Waits until the second box is held and the worker has stopped, the point at which the
        // next tap can act.
        Game.until(() => boxes[1].transform.position == hands.position && !bertha.isMoving, 60);   // the next box, in room 1
        send(buttons, "tap-0");
        Game.until(() => boxes[1].isAtState("isdone"), 30);
        Assert.True(camera.isAtState("go-to-right"));
    }

    [Fact]
    public void J29_memory_camera_moves_its_carrier_to_the_room_of_each_event()
    {
        Transform carrier = null;
        PropBase buttons = null;
        Game.load(l =>
        {
            var memory = logic<MachineLogicMemoryCamera>(l, "prop-memory");
            memory.roomContainer = Game.child(memory.gameObject, "rooms").transform;
            // Rooms are named room_x_y and placed at (10x, 10y); there is no room_0_1.
            foreach (var (x, y) in new[] { (0, 0), (1, 0), (1, 1) })
                Game.child(memory.roomContainer.gameObject, "room_" + x + "_" + y).transform.position = new Vector3(x * 10, y * 10, 0);
            memory.cameraCarrier = on<CameraCarrier>(l, "carrier");
            carrier = memory.cameraCarrier.transform;
            (memory.rangeHorizontale, memory.rangeVerticale) = (range(memory, "range-h", 1f), range(memory, "range-v", 0.5f));
            (memory.cameraSpeed, memory.distance) = (100f, 2f);
            buttons = sender(l, memory, "right", "up", "left", "go to 0_0");
        });
        // Each expected point lies one unit left of its room's centre; "left" from room 1_1 finds
        // no room_0_1, so the carrier stays where it is.
        foreach (var (e, x, y) in new[] { ("right", 9, 0), ("up", 9, 10), ("left", 9, 10), ("go to 0_0", -1, 0) })
        {
            send(buttons, e);
            // At a speed of 100, eight frames are plenty to finish each move.
            Game.frames(8);
            Assert.True(Vector3.Distance(new Vector3(x, y, 0), carrier.position) < 0.01f, e + " : " + carrier.position);
        }
    }

    [Fact]
    public void memory_camera_accelerating_starts_each_room_change_from_rest()
    {
        MachineLogicMemoryCamera memory = null;
        PropBase buttons = null;
        Game.load(l =>
        {
            memory = logic<MachineLogicMemoryCamera>(l, "prop-memory");
            memory.roomContainer = Game.child(memory.gameObject, "rooms").transform;
            foreach (int x in new[] { 0, 1 })
                Game.child(memory.roomContainer.gameObject, "room_" + x + "_0").transform.position = new Vector3(x * 10, 0, 0);
            memory.cameraCarrier = on<CameraCarrier>(l, "carrier");
            (memory.rangeHorizontale, memory.rangeVerticale) = (range(memory, "range-h", 0.5f), range(memory, "range-v", 0.5f));
            (memory.movementType, memory.cameraSpeed) = (eTransfertType.Accelerate, 30f);   // one more unit per second each frame
            buttons = sender(l, memory, "right", "left");
        });
        Transform carrier = memory.cameraCarrier.transform;
        foreach (var (e, x) in new[] { ("right", 10f), ("left", 0f) })
        {
            // 150 frames, about 5 s, in one room, so any speed left from an earlier move would
            // have had time to carry on.
            Game.frames(150);                               // a while in the room
            send(buttons, e);
            // Two frames after the event the carrier is still 9 to 10 units from its target,
            // showing it started from rest.
            Assert.InRange(Mathf.Abs(carrier.position.x - x), 9f, 10f);   // two frames: barely moved
            // Within 40 frames the carrier reaches the room exactly.
            Game.until(() => carrier.position.x == x, 40);
        }
    }
}
