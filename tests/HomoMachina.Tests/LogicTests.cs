/*
 * Exercises the logic modules of props by building small levels in code through Game.load, then
 * stepping frames and asserting on the state a prop reaches, on engine range progress and aims, or
 * on the values that conditions return. The static helpers at the top make the pieces the tests
 * reuse: hold parks a prop in a state, on adds a component on a new named child, range and
 * position build engine ranges and position conditions, and set writes private fields by
 * reflection. Each test fills its locals inside the load callback and reads them after it,
 * stepping frames between an action and its assert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Cmp = MathTools.eComparisonType;

// [logic] J15-J18: waits, conditions, engine ranges and racoon updaters, through props' states
public class LogicTests
{
    // a state that holds (a long wait) so that the prop stays in it
    static GameObject hold(PropBase prop, string name)
    {
        // The 100 second wait is far longer than any test here steps, since none waits more than
        // 60 frames, so a prop reaching such a state stays in it.
        GameObject s = Game.state(prop, name);
        s.AddComponent<PropWait>().waitingTime = 100f;
        return s;
    }

    /// <summary>
    /// Creates a new child named name under parent, adds T to it and hands the component to init
    /// before returning it; with no init the component keeps its defaults.
    /// </summary>
    static T on<T>(GameObject parent, string name, Action<T> init = null) where T : Component
    {
        T c = Game.child(parent, name).AddComponent<T>();
        init?.Invoke(c);
        return c;
    }

    /// <summary>
    /// The default speed of 1000 is far above the one unit a second that J17 eases at, so a range
    /// built with the defaults is expected to reach a new aim within the two or three frames the
    /// tests wait.
    /// </summary>
    static EngineRange range(GameObject parent, string name, float start = 0f, float speed = 1000f) =>
        on<EngineRange>(parent, name, r => { r.startAt = start; r.startSpeed = speed; });

    // a condition on the x (or y) of its dot at (1, 0) against 0 : true on x, false on y
    static ConditionComparePosition position(GameObject parent, bool x) =>
        on<ConditionComparePosition>(parent, x ? "is-right" : "is-up", c =>
        {
            // The compared transform is a child named "dot", which the gate test later finds by
            // the path "is-up/dot" to move it.
            c.targetToCompare = Game.child(c.gameObject, "dot").transform;
            c.targetToCompare.position = new Vector3(1f, 0f, 0f);
            // With the dot at (1, 0) and a strict Greater against 0, the horizontal condition
            // compares 1 > 0 and gives 1, while the vertical one compares 0 > 0 and gives 0.
            c.Axe = x ? ConditionComparePosition.e2DAxe.Horizontal : ConditionComparePosition.e2DAxe.Vertical;
            c.compareType = Cmp.Greater;
        });

    // a private serialized field, as the scene holds it
    static void set(object o, string field, object value) =>
        o.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(o, value);

    /// <summary>
    /// Calls checkCondition on each condition in order, so the array lines up with the order the
    /// conditions were built in.
    /// </summary>
    static float[] results(IEnumerable<Condition> cs) => cs.Select(c => c.checkCondition()).ToArray();

    /// <summary>
    /// Sends the touch phase for finger 0 at the screen point of the world point (x, y), then steps
    /// two frames so the input is handled before the caller asserts.
    /// </summary>
    static void touch(Action<int, Vector2> phase, float x, float y) { phase(0, Game.screen(new Vector2(x, y))); Game.frames(2); }

    /// <summary>
    /// Counts how many times the behaviour gets enabled, which lets the racoon test see how often a
    /// threshold switched it on.
    /// </summary>
    class Pulse : EnableBehaviour { public int count; protected override void onEnable() => count++; }

    [Fact]
    public void J15_waits_hold_the_chain_for_their_time_then_their_frames()
    {
        // Each frame number stays -1 until its callback runs, so end > 0 marks that the whole
        // chain of modules was reached.
        int start = -1, timed = -1, end = -1;
        Game.load(l =>
        {
            GameObject s = Game.state(Game.prop(l, "prop-clock"), "state-default");
            // The callbacks between the waits record the frame at which the chain reached each
            // point, so the asserts measure how long each wait held it.
            s.AddComponent<PropCallback>().onLaunch = () => start = Time.frameCount;
            s.AddComponent<PropWait>().waitingTime = 0.5f;
            s.AddComponent<PropCallback>().onLaunch = () => timed = Time.frameCount;
            s.AddComponent<PropWaitFrames>().frameQtyToWait = 5;
            s.AddComponent<PropCallback>().onLaunch = () => end = Time.frameCount;
        });
        Game.until(() => end > 0, 60);
        // A 0.5 s wait measured as 15 to 17 frames means the asserts expect the game to step about
        // 30 frames a second.
        Assert.InRange(timed - start, 15, 17);
        // Five frames of PropWaitFrames, plus up to three frames for the chain to move on past it.
        Assert.InRange(end - timed, 5, 8);
    }

    [Fact]
    public void J16_condition_modules_queue_the_valid_or_invalid_state()
    {
        PropBase lamp = null, door = null;
        Game.load(l =>
        {
            lamp = Game.prop(l, "prop-lamp");
            hold(lamp, "state-off");
            hold(lamp, "state-on");
            door = Game.prop(l, "prop-door");
            hold(door, "state-default");
            // The condition names the prop "lamp" and the state "on", while the objects are called
            // "prop-lamp" and "state-on"; the asserts show the lookup resolves these short names.
            var lampOn = on<ConditionPropState>(door.gameObject, "lamp-is-on", c => { c.propName = "lamp"; c.stateName = "on"; });
            // The lamp is never sent to "on" before this state runs, so the single condition is
            // invalid here and the door is expected to go to state-closed.
            var one = Game.state(door, "state-try").AddComponent<PropChangeStateCondition>();
            (one.condition, one.validStateName, one.invalidStateName) = (lampOn, "open", "closed");
            var many = Game.state(door, "state-tries").AddComponent<PropChangeStateConditions>();   // no prop name : its own prop
            (many.conditions, many.validStateName, many.invalidStateName) = (new Condition[] { lampOn }, "open", "closed");
            hold(door, "state-open");
            hold(door, "state-closed");
        });
        // After the door lands in state-closed it holds there, so each queued state below is the
        // only way it moves on.
        door.queueState("try");
        Game.frames(3);
        Assert.Equal("state-closed", Game.stateOf(door));
        // The lamp goes on before the door tries again, so the same condition, now read through
        // the list module, is valid and the door opens.
        lamp.queueState("on");
        door.queueState("tries");
        Game.frames(3);
        Assert.Equal("state-open", Game.stateOf(door));
    }

    [Fact]
    public void J17_an_engine_range_eases_to_its_aim_and_fires_full_then_empty()
    {
        PropBase tank = null;
        EngineRange level = null;
        var heard = new List<string>();
        Game.load(l =>
        {
            tank = Game.prop(l, "prop-tank");
            // A speed of 1 makes the range ease at about one unit a second, slow enough that the
            // test can catch it halfway.
            level = range(tank.gameObject, "range-level", 0f, 1f);
            level.onFull = () => heard.Add("full");
            level.onEmpty = () => heard.Add("empty");
            hold(tank, "state-default");
            GameObject fill = Game.state(tank, "state-fill");
            var add = fill.AddComponent<PropEngineRangeIncrementProgress>();
            (add.engineRangeName, add.incrementValue, add.transfertType) = ("range-level", 1f, eTransfertType.Instant);
            // The check holds the fill state until the range's progress has reached its aim; only
            // then does PropChangeStateNext move the tank on to state-drain.
            fill.AddComponent<PropEngineRangeCheckProgress>().engineRangeName = "range-level";
            fill.AddComponent<PropChangeStateNext>();
            GameObject drain = Game.state(tank, "state-drain");
            // No target value is given to the set module, and the asserts expect the range to be
            // back at 0 afterward, firing onEmpty a second time.
            var set = drain.AddComponent<PropEngineRangeSetProgress>();
            (set.engineName, set.transitionType) = ("range-level", eTransfertType.Instant);
            drain.AddComponent<PropStayActive>();
        });
        // onEmpty has already fired once during loading, because the range's first update finds it
        // at 0.
        Assert.Equal(new[] { "empty" }, heard);   // its first update, at 0
        tank.queueState("fill");
        Game.frames(16);
        // 16 frames at about 30 a second is roughly 0.53 s, so at one unit a second the progress
        // should sit near 0.5 while the aim is already 1.
        Assert.InRange(level.getProgress(), 0.4f, 0.6f);
        Assert.Equal(1f, level.getAim());
        Assert.Equal("state-fill", Game.stateOf(tank));
        // The remaining half unit takes about 15 frames, so 20 frames leave room for the check to
        // pass and the state to change.
        Game.until(() => tank.isAtState("drain"), 20);
        Assert.Equal(new[] { "empty", "full" }, heard);
        Game.frames(3);
        Assert.Equal(0f, level.getProgress());
        Assert.Equal(new[] { "empty", "full", "empty" }, heard);
    }

    [Fact]
    public void J18_a_racoon_updater_writes_its_target_each_frame_until_toggled_off()
    {
        PropBase valve = null;
        EngineRange origin = null, target = null;
        Game.load(l =>
        {
            valve = Game.prop(l, "prop-valve");
            // Both ranges use the fast default speed, so the target is expected to match the
            // origin within the three frames each check waits.
            origin = range(valve.gameObject, "range-origin");
            target = range(valve.gameObject, "range-target");
            on<RacoonUpdateTransfert>(valve.gameObject, "racoon", r =>
                (r.rangeOrigin, r.rangeTarget, r.transfertType) = (origin, target, eTransfertType.Instant));
            hold(valve, "state-default");
            // Builds two states: state-off switches the updater off and state-back switches it on
            // again, each staying active after doing so.
            foreach (string state in new[] { "off", "back" })
            {
                var toggle = Game.state(valve, "state-" + state).AddComponent<PropRacoonToggle>();
                (toggle.targetName, toggle.setAsActive) = ("racoon", state == "back");
                toggle.gameObject.AddComponent<PropStayActive>();
            }
        });
        // The origin is driven directly; the updater, not the test, is what copies the value
        // across to the target.
        origin.setProgress(0.4f);
        Game.frames(3);
        Assert.Equal(0.4f, target.getProgress(), 3);
        origin.setProgress(0.7f);
        Game.frames(3);
        Assert.Equal(0.7f, target.getProgress(), 3);
        valve.queueState("off");
        // Two frames let the off state run before the origin changes, so the updater is already
        // inactive when 0.1 is set.
        Game.frames(2);
        origin.setProgress(0.1f);
        Game.frames(3);
        // The target keeps 0.7 while the updater is off, even though the origin now holds 0.1.
        Assert.Equal(0.7f, target.getProgress(), 3);
        valve.queueState("back");
        Game.frames(3);
        // Once the updater is back on it copies the current origin, so the target catches up to
        // 0.1.
        Assert.Equal(0.1f, target.getProgress(), 3);
    }

    [Fact]
    public void comparisons_at_the_boundary_and_the_combine_modes()
    {
        Condition[] compares = null, pairs = null, lists = null, others = null;
        Game.load(l =>
        {
            GameObject p = Game.prop(l, "prop-logic").gameObject;
            hold(p.GetComponent<PropBase>(), "state-default");
            EngineRange half = range(p, "range-half", 0.5f);
            // Casts 0 to 4 to the comparison type, so the five conditions cover the enum values in
            // the order the assert below reads them: less, less-or-equal, equal, greater-or-equal,
            // greater.
            compares = Enumerable.Range(0, 5).Select(t => on<ConditionCompareRange>(p, "compare-" + t, c =>
                (c.rangeName, c.compareType, c.target) = ("range-half", (Cmp)t, 0.5f))).ToArray();
            Condition yes = position(p, true), no = position(p, false);
            // Combine types 0 to 3 are read as and, or, nand, nor; with one true and one false
            // input they give 0, 1, 1, 0.
            pairs = Enumerable.Range(0, 4).Select(t => on<ConditionsCombine>(p, "pair-" + t, c =>
                (c.condition1, c.condition2, c.Operator) = (yes, no, (ConditionsCombine.combineType)t))).ToArray();
            lists = Enumerable.Range(0, 4).Select(t => on<ConditionCombines>(p, "list-" + t, c =>
                (c.conditions, c.Operator) = (new[] { yes, no }, (ConditionCombines.combineType)t))).ToArray();
            // The last condition compares range-half at 0.5 against a new range starting at 0.2
            // with Greater, which is true.
            others = new Condition[] { yes, no, on<ConditionReverse>(p, "not", c => c.condition = no),
                on<ConditionCompareRanges>(p, "ranges", c => (c.range1, c.compareType, c.range2) = (half, Cmp.Greater, range(p, "range-low", 0.2f))) };
        });
        Assert.Equal(new float[] { 0, 1, 1, 1, 0 }, results(compares));   // < <= == >= > of 0.5 against 0.5
        Assert.Equal(new float[] { 0, 1, 1, 0 }, results(pairs));         // and or nand nor of (true, false)
        Assert.Equal(new float[] { 0, 1, 1, 0 }, results(lists));
        Assert.Equal(new float[] { 1, 0, 1, 1 }, results(others));        // right, up, not up, 0.5 > 0.2
        // Checking the true and false conditions together returns their average, (1 + 0) / 2 =
        // 0.5, rather than an and or an or.
        Assert.Equal(0.5f, Condition.checkConditions(others.Take(2).ToArray()));
    }

    [Fact]
    public void a_threshold_on_the_conditions_average_picks_the_state_and_checks_hold_or_branch()
    {
        PropBase p = null;
        Game.load(l =>
        {
            p = Game.prop(l, "prop-gate");
            hold(p, "state-default");
            Condition yes = position(p.gameObject, true), no = position(p.gameObject, false);
            // The average of the true and false conditions is 0.5, which passes GreaterEqual 0.5,
            // so state-half moves the prop on to state-open.
            var half = Game.state(p, "state-half").AddComponent<PropChangeStateLocalConditions>();
            (half.conditions, half.comparisonType, half.thresholdValidation, half.validStateName) = (new[] { yes, no }, Cmp.GreaterEqual, 0.5f, "open");
            GameObject branch = Game.state(p, "state-branch");
            // The false condition fails Equal 1, so the module changes the prop's own state to
            // closed, the empty prop name pointing back at this prop, and the PropChangeStateNext
            // after it never runs.
            var ifFalse = branch.AddComponent<PropConditionChangeStateIfFalse>();
            (ifFalse.condition, ifFalse.threshold, ifFalse.comparaisionType, ifFalse.propNameFalse, ifFalse.stateFalse) = (no, 1f, Cmp.Equal, "", "closed");
            branch.AddComponent<PropChangeStateNext>();
            GameObject wait = Game.state(p, "state-wait");
            // The check holds state-wait for as long as its condition stays false, so
            // PropChangeStateNext only runs once it comes true.
            wait.AddComponent<PropCheckCondition>().condition = no;
            wait.AddComponent<PropChangeStateNext>();
            hold(p, "state-open");
            hold(p, "state-closed");
        });
        p.queueState("half");
        Game.frames(3);
        Assert.Equal("state-open", Game.stateOf(p));
        p.queueState("branch");
        Game.frames(3);
        Assert.Equal("state-closed", Game.stateOf(p));   // false : changed state and did not go on
        p.queueState("wait");
        Game.frames(10);
        Assert.Equal("state-wait", Game.stateOf(p));
        // Moving the dot to y = 1 makes the vertical condition 1 > 0, so the check passes and Next
        // takes the prop from state-wait to state-open, the state built after it.
        p.transform.Find("is-up/dot").position = new Vector3(1f, 1f, 0f);   // "up" comes true
        Game.until(() => p.isAtState("open"), 5);
    }

    [Fact]
    public void collision_touch_and_range_conditions_give_0_or_1()
    {
        BoxCollider2D b = null;
        Condition[] hits = null, touches = null, ranges = null;
        EngineRange slow = null;
        Game.load(l =>
        {
            PropBase p = Game.prop(l, "prop-box");
            GameObject g = p.gameObject;
            hold(p, "state-default");
            // A BoxCollider2D starts at size 1 by 1, so box-a spans -0.5 to 0.5 and box-b, centred
            // at 0.5, overlaps it.
            BoxCollider2D a = on<BoxCollider2D>(g, "box-a");
            b = on<BoxCollider2D>(g, "box-b", c => c.transform.position = new Vector3(0.5f, 0f, 0f));
            // Two collision conditions differ only in needColStart: the one set to true gives 1
            // while the boxes touch, the one set to false gives 1 while they are apart.
            hits = new[] { true, false }.Select(need => on<ConditionCollision>(g, "hit", c =>
            {
                set(c, "logicColliders", new Collider2D[] { a });
                set(c, "propColliders", new Collider2D[] { b });
                set(c, "needColStart", need);
            })).ToArray();
            touches = new Condition[] { on<ConditionIsTouch>(g, "touch"), on<ConditionIsFingerInCollider>(g, "in-box", c => c.colliderName = "box-a") };
            // range-slow eases at one unit a second from 0, while range-full starts at 1 with the
            // fast default.
            slow = range(g, "range-slow", 0f, 1f);
            range(g, "range-full", 1f);
            ranges = new Condition[] {
                on<ConditionEngineRangeCheckProgress>(g, "aim", c => (c.engineRange, c.useAim) = (slow, true)),
                on<ConditionEngineRangesCheckProgress>(g, "average", c => (c.engineRangesCheck, c.thresholdValue, c.thresholdComparisonType) = (new[] {
                    new EngineRangeCheck { engineRangeName = "range-slow" }, new EngineRangeCheck { engineRangeName = "range-full" } }, 0.5f, Cmp.GreaterEqual)) };
        });
        Assert.Equal(new float[] { 1, 0 }, results(hits));   // touching, apart
        // At x = 3, box-b spans 2.5 to 3.5 and no longer touches box-a, so both results flip.
        b.transform.position = new Vector3(3f, 0f, 0f);
        Assert.Equal(new float[] { 0, 1 }, results(hits));

        Assert.Equal(new float[] { 0, 0 }, results(touches));   // touch, finger in box-a
        // (2, 2) lies outside box-a, so the touch condition is 1 and the finger-in-box condition
        // stays 0.
        touch(Host.touchBegin, 2f, 2f);
        Assert.Equal(new float[] { 1, 0 }, results(touches));
        // Moving the same finger to (0.1, 0.1) brings it inside box-a, so both conditions give 1.
        touch(Host.touchMove, 0.1f, 0.1f);
        Assert.Equal(new float[] { 1, 1 }, results(touches));
        Host.touchEnd(0);
        Game.frames(2);
        Assert.Equal(new float[] { 0, 0 }, results(touches));

        // The aim condition sees range-slow's aim of 0; the average condition sees (0 + 1) / 2 =
        // 0.5, which passes GreaterEqual 0.5.
        Assert.Equal(new float[] { 0, 1 }, results(ranges));   // one of two ranges full : 0.5
        slow.setProgress(1f);
        Game.frames(1);
        // setProgress moved the aim to 1 at once, so the condition reading the aim gives 1 while
        // the progress is still below 0.5 after a single frame.
        Assert.Equal(1f, ranges[0].checkCondition());   // the aim, while the progress still eases
        Assert.True(slow.getProgress() < 0.5f);
    }

    [Fact]
    public void racoon_solvers_follow_a_condition_time_a_wait_and_a_threshold_pulses_a_behaviour()
    {
        PropBase p = null;
        EngineRange dst = null;
        Pulse pulse = null;
        int start = -1, waited = -1;
        Game.load(l =>
        {
            GameObject g = (p = Game.prop(l, "prop-racoon")).gameObject;
            EngineRange src = range(g, "range-src", 0.5f);
            dst = range(g, "range-dst");
            // Each solver maps the source through a straight line from (0, 0) to (1, top); with
            // the source at 0.5, top 1.6 gives 0.8 and top 0.4 gives 0.2.
            RacoonSolver solver(string name, float top) => on<RacoonSolver>(g, name, r => (r.rangeOrigin, r.rangeTarget, r.remap) = (src, dst, AnimationCurve.Linear(0, 0, 1, top)));
            RacoonSolver big = solver("big", 1.6f), small = solver("small", 0.4f);   // 0.8, 0.2
            // The pulse starts disabled, so its count only grows when the threshold updater
            // switches it on.
            pulse = on<Pulse>(g, "pulse", b => b.enabled = false);
            on<RacoonUpdateThresholdEnableBehaviour>(g, "threshold", r => (r.rangeTarget, r.behaviourTarget, r.thresholds) =
                (dst, pulse, new[] { new RacoonUpdateThresholdEnableBehaviour.FloatThreshold { type = RacoonUpdateThresholdEnableBehaviour.eThresholdType.Upper } }));
            hold(p, "state-default");
            GameObject s = Game.state(p, "state-go");
            var caller = s.AddComponent<PropConditionRacoonCaller>();
            (caller.condition, caller.threshold, caller.comparaisionType, caller.targetTrue, caller.targetFalse) = (position(g, true), 1f, Cmp.Equal, big, small);
            s.AddComponent<PropCallback>().onLaunch = () => start = Time.frameCount;
            // The wait holds the chain while the big solver runs, so the frames between the two
            // callbacks measure how long that solver takes.
            s.AddComponent<PropWaitRacoon>().target = big;
            s.AddComponent<PropCallback>().onLaunch = () => waited = Time.frameCount;
            s.AddComponent<PropRacoonCaller>().target = small;
            s.AddComponent<PropStayActive>();
        });
        p.queueState("go");
        Game.until(() => waited > 0, 40);
        // 24 to 26 frames at about 30 a second is the 0.8 s the assert expects.
        Assert.InRange(waited - start, 24, 26);   // 0.8 s
        // The target rose through 0.5 once, so the behaviour was enabled once and is disabled
        // again by now.
        Assert.Equal((1, false), (pulse.count, pulse.enabled));   // up through 0.5 : one pulse
        Game.frames(2);
        // The small solver called after the wait brings the target down to 0.2.
        Assert.Equal(0.2f, dst.getProgress(), 3);
        Assert.Equal(1, pulse.count);   // down through 0.5 : an upper threshold does not pulse
    }

    [Fact]
    public void a_rotation_wait_counts_the_degrees_turned_by_the_finger()
    {
        PropBase p = null;
        Game.load(l =>
        {
            p = Game.prop(l, "prop-wheel");
            GameObject s = Game.state(p, "state-default");
            // The state goes on the "input" layer, the same layer the buttons of the machine tests
            // use to receive touches.
            s.layer = LayerMask.NameToLayer("input");
            // A 3 by 3 box centred on the state takes in all three touch points, (1, 0), (0.7,
            // 0.7) and (-0.7, 0.7).
            s.AddComponent<BoxCollider2D>().size = new Vector2(3f, 3f);
            var wheel = s.AddComponent<InteractorRotation>();
            set(s.AddComponent<PropWaitRotationDistance>(), "interactorRotation", wheel);
            s.AddComponent<PropChangeStateNext>();
            hold(p, "state-turned");
        });
        touch(Host.touchBegin, 1f, 0f);
        touch(Host.touchMove, 0.7f, 0.7f);
        Game.frames(5);
        // Going from (1, 0) to (0.7, 0.7) turns the finger 45 degrees, not yet enough for the wait
        // to end.
        Assert.Equal("state-default", Game.stateOf(p));   // 45 of 90 degrees
        // Going on to (-0.7, 0.7) makes the total about 135 degrees, past 90, so the wait ends and
        // Next moves the prop to state-turned.
        touch(Host.touchMove, -0.7f, 0.7f);
        Game.until(() => p.isAtState("turned"), 5);
        Host.touchEnd(0);
        Game.frames(1);
    }

    [Fact]
    public void collision_condition_sees_two_boxes_crossing_with_no_corner_inside_each_other()
    {
        Condition hit = null;
        Game.load(l =>
        {
            PropBase p = Game.prop(l, "prop-cross");
            hold(p, "state-default");
            // A 4 by 1 bar and a 1 by 4 post on the same centre cross like a plus sign: they
            // overlap, yet no corner of either lies inside the other.
            BoxCollider2D bar = on<BoxCollider2D>(p.gameObject, "bar", c => c.size = new Vector2(4f, 1f));
            BoxCollider2D post = on<BoxCollider2D>(p.gameObject, "post", c => c.size = new Vector2(1f, 4f));
            hit = on<ConditionCollision>(p.gameObject, "hit", c => { set(c, "logicColliders", new Collider2D[] { bar }); set(c, "propColliders", new Collider2D[] { post }); });
        });
        Assert.Equal(1f, hit.checkCondition());
    }

    [Fact]
    public void J16_a_state_change_by_condition_on_an_absent_prop_holds_while_valid_then_goes_on()
    {
        PropBase door = null;
        Game.boot();
        // The game is booted first so the localization manager exists before its language is set
        // to "en".
        LocalizationManager.manager.setupLanguage("en");
        Game.load(l =>
        {
            door = Game.prop(l, "prop-door");
            GameObject s = Game.state(door, "state-default");
            // The module names a prop that is nowhere in the level and compares against "en", the
            // language just set.
            var byLang = s.AddComponent<PropChangeStateByLanguage>();
            (byLang.propName, byLang.stateName, byLang.compareLangLabel) = ("prop-nowhere", "open", "en");
            s.AddComponent<PropChangeState>().stateName = "closed";
            hold(door, "state-open");
            hold(door, "state-closed");
        });
        Game.frames(3);
        // While the language matches, the module holds the chain in state-default, and the
        // PropChangeState after it does not run.
        Assert.Equal("state-default", Game.stateOf(door));
        // Switching the language to "fr" makes the match fail, so the chain goes on and
        // PropChangeState moves the door to closed.
        LocalizationManager.manager.setupLanguage("fr");
        Game.until(() => door.isAtState("closed"), 5);
    }

    [Fact]
    public void J17_a_range_set_by_range_moves_down_to_a_lower_target()
    {
        PropBase valve = null;
        EngineRange moved = null;
        Game.load(l =>
        {
            valve = Game.prop(l, "prop-valve");
            moved = range(valve.gameObject, "range-moved", 0.8f);
            GameObject s = Game.state(valve, "state-default");
            var set = s.AddComponent<PropEngineRangeSetProgressByRange>();
            (set.movedRange, set.speedVariationRange, set.targetedValue) = (moved, range(valve.gameObject, "range-speed", 0.5f), 0.2f);
            s.AddComponent<PropChangeStateNext>();
            hold(valve, "state-done");
        });
        // Next only runs once the set module has finished, so reaching state-done within 60 frames
        // means the move down completed.
        Game.until(() => valve.isAtState("done"), 60);
        Assert.Equal(0.2f, moved.getProgress(), 3);
    }
}
