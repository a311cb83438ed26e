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
        public int dones;
        public List<string> heard = new List<string>();
        public override void eventSolving(string eventId) { base.eventSolving(eventId); heard.Add(eventId); }
        public override bool isDone() => hasProperty("open");
        public override void eventDone() { base.eventDone(); dones++; }
    }

    static GameObject hold(PropBase prop, string name)
    {
        GameObject s = Game.state(prop, name);
        s.AddComponent<PropWait>().waitingTime = 100f;
        return s;
    }

    static T on<T>(GameObject parent, string name) where T : Component => Game.child(parent, name).AddComponent<T>();

    static EngineRange range(GameObject parent, string name, float start = 0f)
    {
        EngineRange r = on<EngineRange>(parent, name);
        r.startAt = start;
        return r;
    }

    // a prop "prop-sender" whose states state-<event> each send that event to the logic (then end), as a level's buttons do
    static PropBase sender(GameObject level, MachineLogic logic, params string[] events)
    {
        PropBase prop = Game.prop(level, "prop-sender");
        hold(prop, "state-default");
        foreach (string e in events)
        {
            GameObject s = Game.state(prop, "state-" + e);
            var send = s.AddComponent<PropSendEventToLogics>();
            (send.logics, send.eventName) = (new[] { logic }, e);
        }
        return prop;
    }

    static void send(PropBase sender, string e) { sender.queueState(e); Game.frames(2); }

    static Change change(GameObject state, MachineLogic logic, string property, Change.PropertyChangeType type = Change.PropertyChangeType.ADD)
    {
        var c = state.AddComponent<Change>();
        c.properties = new[] { new Change.ChangeLogicInfo { logic = logic, infos = new[] { new Change.PropertyInfo { propertyName = property, changeType = type } } } };
        return c;
    }

    static Check.PropertyCheckInfo having(MachineLogic logic, params (string name, bool have)[] ps) => new Check.PropertyCheckInfo
    {
        logic = logic,
        properties = ps.Select(p => new Check.PropertyPossessionInfo { propertyName = p.name, changeType = p.have ? Check.PropertyPossessionType.HAVE : Check.PropertyPossessionType.NOT_HAVE }).ToArray()
    };

    [Fact]
    public void J23_an_event_becomes_a_property_that_the_modules_check_and_change_and_the_done_logic_calls_eventDone_once()
    {
        Gate gate = null;
        PropBase lever = null;
        Game.load(l =>
        {
            PropBase prop = Game.prop(l, "prop-gate");
            gate = prop.gameObject.AddComponent<Gate>();
            GameObject rusty = Game.state(prop, "state-default");
            change(rusty, gate, "rust");
            rusty.AddComponent<PropWait>().waitingTime = 100f;
            lever = Game.prop(l, "prop-lever");
            hold(lever, "state-default");
            GameObject pull = Game.state(lever, "state-pull");
            var send = pull.AddComponent<PropSendEventToLogics>();
            (send.logics, send.eventName) = (new MachineLogic[] { gate }, "open");
            pull.AddComponent<Check>().infos = new[] { having(gate, ("open", true), ("oiled", false)) };
            change(pull, gate, "oiled");
            change(pull, gate, "rust", Change.PropertyChangeType.REMOVE);
            pull.AddComponent<PropModuleLogicProperty>().properties = new[] { new PropModuleLogicProperty.PropertyPossession { propertyName = "oiled", haveThatProperty = true } };
            pull.GetComponent<PropModuleLogicProperty>().logic = gate;
            var count = pull.AddComponent<PropCheckLogicPropertyCount>();
            (count.logic, count.comparisonType, count.count) = (gate, MathTools.eComparisonType.Equal, 2);
            pull.AddComponent<PropChangeStateNext>();
            hold(lever, "state-done");
        });
        Assert.True(gate.isPlaying());
        Assert.Equal(new[] { "rust" }, gate.getProperties());
        Game.frames(5);
        Assert.Equal(0, gate.dones);

        lever.queueState("pull");
        Game.until(() => lever.isAtState("done"), 10);
        Assert.Equal(new[] { "open" }, gate.heard);
        Assert.True(gate.sameProperties(new List<string> { "oiled", "open" }));
        Game.frames(10);
        Assert.Equal(1, gate.dones);
    }

    [Fact]
    public void J23_property_checks_pass_by_their_mode_and_the_empty_property()
    {
        var passed = new List<string>();
        PropBase checker = null;
        Game.load(l =>
        {
            MachineLogic full = Game.prop(l, "prop-full").gameObject.AddComponent<MachineLogic>();
            MachineLogic empty = Game.prop(l, "prop-empty").gameObject.AddComponent<MachineLogic>();
            change(Game.state(full.GetComponent<PropBase>(), "state-default"), full, "key").gameObject.AddComponent<PropWait>().waitingTime = 100f;
            hold(empty.GetComponent<PropBase>(), "state-default");
            checker = Game.prop(l, "prop-checker");
            hold(checker, "state-default");
            foreach (Check.PropertyCheckType mode in System.Enum.GetValues(typeof(Check.PropertyCheckType)))
            {
                GameObject s = Game.state(checker, "state-" + mode);
                var check = s.AddComponent<Check>();
                (check.checkType, check.infos) = (mode, new[] { having(full, ("key", true)), having(empty, ("key", true)) });
                s.AddComponent<PropCallback>().onLaunch = () => passed.Add(mode.ToString());
            }
            GameObject none = Game.state(checker, "state-none");
            none.AddComponent<Check>().infos = new[] { having(empty, ("empty", true)), having(full, ("", false)) };
            none.AddComponent<PropCallback>().onLaunch = () => passed.Add("none");
        });
        foreach (string mode in new[] { "ALL_VALID", "AT_LEAST_ONE_VALID", "ALL_INVALID", "AT_LEAST_ONE_INVALID", "none" })
        {
            checker.queueState(mode);
            Game.frames(3);
        }
        Assert.Equal(new[] { "AT_LEAST_ONE_VALID", "AT_LEAST_ONE_INVALID", "none" }, passed);
    }

    [Fact]
    public void J23_tap_combo_sends_a_tap_per_release_over_its_input_and_ends_after_a_pause()
    {
        Gate heart = null;
        PropBase drum = null;
        Game.load(l =>
        {
            heart = Game.prop(l, "prop-heart").gameObject.AddComponent<Gate>();
            hold(heart.GetComponent<PropBase>(), "state-default");
            drum = Game.prop(l, "prop-drum");
            GameObject s = Game.state(drum, "state-default");
            GameObject button = Game.child(s, "button");
            button.layer = LayerMask.NameToLayer("input");
            button.AddComponent<BoxCollider2D>();
            var combo = s.AddComponent<PropTapCombo>();
            (combo.input, combo.eventTarget, combo.timerReset) = (button.AddComponent<InteractorButton>(), heart, 0.5f);
            s.AddComponent<PropChangeStateNext>();
            hold(drum, "state-calm");
        });
        for (int i = 0; i < 3; i++) tap(Vector2.zero);
        tap(new Vector2(3f, 3f));
        Assert.Equal(new[] { "tap", "tap", "tap" }, heart.heard);
        Assert.True(drum.isAtState("default"));
        Game.until(() => drum.isAtState("calm"), 20);
        tap(Vector2.zero);
        Assert.Equal(3, heart.heard.Count);
    }

    static void tap(Vector2 world)
    {
        Host.touchBegin(0, Camera.main.WorldToScreenPoint(world));
        Game.frames(2);
        Host.touchEnd(0);
        Game.frames(2);
    }

    [Fact]
    public void J23_prop_copy_makes_a_live_copy_of_its_reference_prop_under_itself()
    {
        PropBase template = null;
        Transform copier = null;
        Game.load(l =>
        {
            template = Game.prop(l, "prop-tile");
            var local = Game.state(template, "state-default").AddComponent<PropChangeStateLocal>();
            local.stateName = "lit";
            hold(template, "state-lit");
            template.gameObject.SetActive(false);
            copier = Game.child(l, "copier").transform;
            copier.position = new Vector3(2f, 1f, 0f);
            copier.gameObject.AddComponent<PropCopyOlfactif>().propRef = template;
        });
        PropBase copy = copier.GetComponentInChildren<PropBase>();
        Assert.NotSame(template, copy);
        Assert.Equal(copier.position, copy.transform.position);
        Game.until(() => copy.isAtState("lit"), 10);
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
            foreach (string st in new[] { "bim", "bam", "boom" }) hold(heart, "state-" + st);
            var beat = heart.gameObject.AddComponent<MachineLogicHeartBimBamBoom>();
            beat.lerps = new[] { 0.2f, 0.4f, 0.4f }.Select(d => AnimationCurve.Constant(0f, 1f, d)).ToArray();
            beat.rangeSpeed = range(heart.gameObject, "range-speed", 0.5f);
            progress = beat.rangeProgress = range(heart.gameObject, "range-progress");
            buttons = sender(l, beat, "reset");
        });
        var seen = new List<string>();
        for (int i = 0; i < 40; i++)
        {
            Game.frames(1);
            string st = Game.stateOf(heart);
            if (seen.LastOrDefault() != st) seen.Add(st);
            if (st == "state-bam") Assert.InRange(progress.getProgress(), 0.15f, 0.65f);
        }
        Assert.Equal(new[] { "state-bim", "state-bam", "state-boom", "state-bim" }, seen.Take(4));
        Game.until(() => heart.isAtState("bam"), 30);
        send(buttons, "reset");
        Game.until(() => heart.isAtState("bim"), 2);
        Assert.InRange(progress.getProgress(), 0f, 0.15f);
    }

    [Fact]
    public void J25_heart_rhythm_check_takes_the_furthest_forward_oscillation_and_judges_its_progress()
    {
        PropBase early = null, late = null, calm = null, feedback = null, buttons = null;
        Game.load(l =>
        {
            PropBase osc(string name, float at)
            {
                PropBase p = Game.prop(l, name);
                hold(p, "state-forward");
                hold(p, "state-disable-and-wait");
                range(p.gameObject, "range-anim-timer", at);
                return p;
            }
            early = osc("prop-osc-early", 0.5f);
            late = osc("prop-osc-late", 0.95f);
            calm = osc("prop-osc-calm", 0.2f);
            feedback = Game.prop(l, "prop-feedback");
            foreach (string st in new[] { "idle", "ok", "bad" }) hold(feedback, "state-" + st);
            PropBase prop = Game.prop(l, "prop-guitar");
            hold(prop, "state-default");
            var guitar = prop.gameObject.AddComponent<MachineLogicHeartGuitarHero>();
            guitar.oscilationsName = "osc";
            guitar.stateOK = new PropStatePicker { propName = "feedback", stateName = "ok" };
            guitar.stateBAD = new PropStatePicker { propName = "feedback", stateName = "bad" };
            guitar.validRange = new Vector2(0.4f, 0.9f);
            buttons = sender(l, guitar, "check");
        });
        send(buttons, "check");
        Assert.True(late.isAtState("disable-and-wait"));
        Assert.True(early.isAtState("forward"));
        Assert.True(feedback.isAtState("bad"));
        send(buttons, "check");
        Assert.True(early.isAtState("disable-and-wait"));
        Assert.True(feedback.isAtState("ok"));
        feedback.queueState("idle");
        send(buttons, "check");   // under 0.3 : too early to judge
        Assert.True(calm.isAtState("forward") && feedback.isAtState("idle"));
    }

    [Fact]
    public void J26_graph_scrolls_the_curve_of_its_property_and_the_needle_follows_it()
    {
        Transform needle = null, head = null, pivot = null;
        EngineRange value = null;
        PropBase buttons = null;
        Game.load(l =>
        {
            PropBase prop = Game.prop(l, "prop-graph");
            hold(prop, "state-default");
            var graph = prop.gameObject.AddComponent<MachineLogicGraph>();
            pivot = graph.graphPivot = Game.child(prop.gameObject, "graph").transform;
            graph.refCurveSpriteRenderer = on<SpriteRenderer>(graph.graphPivot.gameObject, "curve");
            needle = graph.needlePivot = Game.child(prop.gameObject, "needle").transform;
            needle.position = new Vector3(-3f, 0f, 0f);
            head = graph.needleHeadPivot = Game.child(needle.gameObject, "head").transform;
            value = graph.needleRange = range(prop.gameObject, "range-needle");
            Sprite sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            GraphCurveData data(float v)
            {
                var d = ScriptableObject.CreateInstance<GraphCurveData>();
                (d.sprite, d.curve) = (sprite, AnimationCurve.Constant(0f, 1f, v));
                return d;
            }
            graph.propertyGraphData.Add(new MachineLogicGraph.PropertyGraphData { property = "low", curves = new[] { data(0.2f) } });
            graph.propertyGraphData.Add(new MachineLogicGraph.PropertyGraphData { property = "high", curves = new[] { data(0.8f) } });
            buttons = sender(l, graph, "high");
        });
        Game.frames(10);
        Assert.Equal(0.5f, value.getProgress(), 3);   // no property : no curve
        send(buttons, "high");
        Game.frames(10);
        Assert.Equal(0.8f, value.getProgress(), 3);
        Assert.True(needle.right.y > 0.05f, "the needle does not point up to the curve: " + needle.right);
        Assert.InRange(head.localPosition.x, 2.5f, 4.5f);
        Transform curve = pivot.GetComponentsInChildren<SpriteRenderer>().Single(r => r.enabled).transform;
        float x = curve.localPosition.x;
        Game.frames(6);
        Assert.Equal(x + 0.2f, curve.localPosition.x, 2);   // one unit a second
    }

    [Fact]
    public void J29_memory_camera_moves_its_carrier_to_the_next_room_of_each_event_with_the_reign_offset()
    {
        Transform carrier = null;
        PropBase buttons = null;
        Game.load(l =>
        {
            PropBase prop = Game.prop(l, "prop-memory");
            hold(prop, "state-default");
            var memory = prop.gameObject.AddComponent<MachineLogicMemoryCamera>();
            memory.roomContainer = Game.child(prop.gameObject, "rooms").transform;
            foreach (var (x, y) in new[] { (0, 0), (1, 0), (1, 1) })
                Game.child(memory.roomContainer.gameObject, "room_" + x + "_" + y).transform.position = new Vector3(x * 10, y * 10, 0);
            memory.cameraCarrier = on<CameraCarrier>(l, "carrier");
            carrier = memory.cameraCarrier.transform;
            (memory.rangeHorizontale, memory.rangeVerticale) = (range(prop.gameObject, "range-h", 1f), range(prop.gameObject, "range-v", 0.5f));
            (memory.cameraSpeed, memory.distance) = (100f, 2f);
            buttons = sender(l, memory, "right", "up", "left", "go to 0_0");
        });
        foreach (var (e, x, y) in new[] { ("right", 9, 0), ("up", 9, 10), ("left", 9, 10), ("go to 0_0", -1, 0) })
        {
            send(buttons, e);
            Game.frames(8);
            Assert.True(Vector3.Distance(new Vector3(x, y, 0), carrier.position) < 0.01f, e + " : " + carrier.position);
        }
    }

    [Fact]
    public void J28_bertha_worker_carries_boxes_room_to_room_on_taps_and_drops_them_in_their_target_room()
    {
        PropBase camera = null, buttons = null;
        PropBase[] boxes = null;
        Transform hands = null;
        EngineRange walk = null;
        MachineLogicMemoryBertha bertha = null;
        Game.load(l =>
        {
            PropBase prop = Game.prop(l, "prop-bertha");
            hold(prop, "state-default");
            bertha = prop.gameObject.AddComponent<MachineLogicMemoryBertha>();
            (bertha.propBoxName, bertha.propWorkerName) = ("box", "worker");
            bertha.boxes = new[] { new BerthaBoxe { targetRoom = 1 }, new BerthaBoxe { targetRoom = 2 } };
            boxes = new[] { 0, 1 }.Select(i => Game.prop(l, "prop-box" + i)).ToArray();
            foreach (PropBase box in boxes) { hold(box, "state-idle"); hold(box, "state-isDone"); }
            boxes[1].transform.position = new Vector3(5f, 0f, 0f);
            bertha.workers = new[] { new BerthaWorker { path = new[] { 0, 1, 2 } } };
            PropBase worker = Game.prop(l, "prop-worker0");
            hold(worker, "state-default");
            walk = range(worker.gameObject, "range-anim");
            PropBase anim = Game.prop(Game.child(worker.gameObject, "worker"), "prop-workerAnim");
            hold(anim, "state-default");
            hands = anim.transform;
            hands.position = new Vector3(-3f, 2f, 0f);
            bertha.cameraControl = camera = Game.prop(l, "prop-camera");
            foreach (string st in new[] { "default", "go-left-to-middle", "go-to-right" }) hold(camera, "state-" + st);
            buttons = sender(l, bertha, "tap-0");
        });
        Game.frames(25);
        Assert.Equal(hands.position, boxes[0].transform.position);   // grabbed in its room
        send(buttons, "tap-0");
        Game.until(() => boxes[0].isAtState("isdone"), 30);
        Assert.True(camera.isAtState("go-left-to-middle"));
        Assert.Equal(0.5f, walk.getProgress(), 2);
        Game.until(() => boxes[1].transform.position == hands.position && !bertha.isMoving, 60);   // the next box, in room 1
        send(buttons, "tap-0");
        Game.until(() => boxes[1].isAtState("isdone"), 30);
        Assert.True(camera.isAtState("go-to-right"));
    }

    // a flow of sprites along a straight path, only carrying the particles given to it unless it emits
    static TransformSystemFlow flow(GameObject parent, string name, Vector3 from, Vector3 to, bool emit = false)
    {
        GameObject go = Game.child(parent, name);
        foreach (Vector3 p in new[] { from, (from + to) / 2f, to })
        {
            Transform t = Game.child(go, "p").transform;
            (t.position, t.localScale) = (p, Vector3.zero);
        }
        go.AddComponent<HomoMachina.PathCatmullRom>().updatePath();
        var f = go.AddComponent<TransformSystemFlow>();
        f.container = Game.child(parent, name + "-items").transform;
        (f.startSpeed, f.speedVariance, f.ParticleColor) = (10f, 0f, new Gradient());
        if (!emit) f.stop();
        return f;
    }

    static int alive(TransformSystemFlow f) => f.container.Cast<Transform>().Count(t => t.gameObject.activeSelf);

    [Fact]
    public void J27_lung_door_takes_red_particles_into_its_boxes_raises_its_progress_and_lets_blue_ones_out_when_pressed()
    {
        MachineLogicLungsParticleFlow.doorLungs door = null;
        MachineLogicLungsParticleFlow lungs = null;
        Game.load(l =>
        {
            PropBase prop = Game.prop(l, "prop-lungs");
            hold(prop, "state-default");
            lungs = prop.gameObject.AddComponent<MachineLogicLungsParticleFlow>();
            (lungs.maxPartBox1, lungs.maxPartBox2, lungs.conversionDelay, lungs.NumberOfConversionPerCycle, lungs.progressionDecreasePerSecond) = (40, 5, 0.5f, 1, 0.05f);
            lungs.flowAll = flow(l, "red", new Vector3(0, -5), new Vector3(0, 5), true);
            lungs.flowAllBlue = flow(l, "blue", new Vector3(6, 5), new Vector3(6, -5));
            GameObject d = Game.child(l, "door");
            door = new MachineLogicLungsParticleFlow.doorLungs
            {
                collider = d.AddComponent<BoxCollider2D>(),
                flowDoor = flow(d, "in", new Vector3(1, 0), new Vector3(3, 0)),
                box1 = on<ParticleSystem>(d, "box1"),
                box2 = on<ParticleSystem>(d, "box2"),
                transitionFlowRed = flow(d, "to-red", new Vector3(3, 0), new Vector3(4, 0)),
                transitionFlowBlue = flow(d, "to-blue", new Vector3(4, 0), new Vector3(5, 0)),
                flowDoorOut = flow(d, "out", new Vector3(5, 0), new Vector3(6, 0)),
                rangeProgression = range(d, "progress"),
                box1Filling = range(d, "box1-filling"),
                box2Filling = range(d, "box2-filling"),
                propDoorOut = Game.prop(d, "prop-door-out"),
            };
            d.GetComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
            hold(door.propDoorOut, "state-closed");
            hold(door.propDoorOut, "state-pressed");
            lungs.doors = new[] { door };
        });
        Game.frames(75);
        Assert.InRange(door.box1.particleCount, 21, 40);   // more than the 20 of a box sized by the second box
        Assert.True(door.box1Filling.getProgress() > 0.5f);
        Assert.True(door.box2.particleCount > 0 && door.box2Filling.getProgress() > 0f);
        Assert.True(door.rangeProgression.getProgress() > 0.2f);
        Assert.Equal(0, alive(lungs.flowAllBlue));

        door.propDoorOut.queueState("pressed");
        Game.frames(10);
        Assert.True(alive(lungs.flowAllBlue) > 0, "no blue particle let out");
    }
}
