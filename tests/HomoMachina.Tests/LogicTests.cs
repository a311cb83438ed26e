using System.Collections.Generic;
using UnityEngine;
using Xunit;

// [logic] J15-J18: waits, conditions, engine ranges and racoon updaters, through props' states
public class LogicTests
{
    // a state that holds (a long wait) so that the prop stays in it
    static GameObject hold(PropBase prop, string name)
    {
        GameObject s = Game.state(prop, name);
        s.AddComponent<PropWait>().waitingTime = 100f;
        return s;
    }

    static EngineRange range(GameObject parent, string name, float start = 0f, float speed = 1000f)
    {
        EngineRange r = Game.child(parent, name).AddComponent<EngineRange>();
        r.startAt = start;
        r.startSpeed = speed;
        return r;
    }

    static T on<T>(GameObject parent, string name) where T : Component => Game.child(parent, name).AddComponent<T>();

    [Fact]
    public void J15_waits_hold_the_chain_for_their_time_then_their_frames()
    {
        int start = -1, timed = -1, end = -1;
        Game.load(l =>
        {
            GameObject s = Game.state(Game.prop(l, "prop-clock"), "state-default");
            s.AddComponent<PropCallback>().onLaunch = () => start = Time.frameCount;
            s.AddComponent<PropWait>().waitingTime = 0.5f;
            s.AddComponent<PropCallback>().onLaunch = () => timed = Time.frameCount;
            s.AddComponent<PropWaitFrames>().frameQtyToWait = 5;
            s.AddComponent<PropCallback>().onLaunch = () => end = Time.frameCount;
        });
        Game.until(() => end > 0, 60);
        Assert.InRange(timed - start, 15, 17);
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
            var lampOn = on<ConditionPropState>(door.gameObject, "lamp-is-on");
            lampOn.propName = "lamp";
            lampOn.stateName = "on";
            var one = Game.state(door, "state-try").AddComponent<PropChangeStateCondition>();
            one.condition = lampOn;
            one.validStateName = "open";
            one.invalidStateName = "closed";
            var many = Game.state(door, "state-tries").AddComponent<PropChangeStateConditions>();
            many.conditions = new Condition[] { lampOn };
            many.validStateName = "open";
            many.invalidStateName = "closed";
            hold(door, "state-open");
            hold(door, "state-closed");
        });
        door.queueState("try");
        Game.frames(3);
        Assert.Equal("state-closed", Game.stateOf(door));
        lamp.queueState("on");
        door.queueState("tries");
        Game.frames(3);
        Assert.Equal("state-open", Game.stateOf(door));
        Assert.Equal("state-on", Game.stateOf(lamp));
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
            level = range(tank.gameObject, "range-level", 0f, 1f);
            level.onFull = () => heard.Add("full");
            level.onEmpty = () => heard.Add("empty");
            hold(tank, "state-default");
            GameObject fill = Game.state(tank, "state-fill");
            var add = fill.AddComponent<PropEngineRangeIncrementProgress>();
            add.engineRangeName = "range-level";
            add.incrementValue = 1f;
            add.transfertType = eTransfertType.Instant;
            var full = fill.AddComponent<PropEngineRangeCheckProgress>();
            full.engineRangeName = "range-level";
            fill.AddComponent<PropChangeStateNext>();
            GameObject drain = Game.state(tank, "state-drain");
            var set = drain.AddComponent<PropEngineRangeSetProgress>();
            set.engineName = "range-level";
            set.transitionType = eTransfertType.Instant;
            drain.AddComponent<PropWait>().waitingTime = 100f;
        });
        Assert.Equal(new[] { "empty" }, heard);   // its first update, at 0
        tank.queueState("fill");
        Game.frames(16);
        Assert.InRange(level.getProgress(), 0.4f, 0.6f);
        Assert.Equal(1f, level.getAim());
        Assert.Equal("state-fill", Game.stateOf(tank));
        Game.until(() => tank.isAtState("drain"), 20);
        Assert.Equal(new[] { "empty", "full" }, heard);
        Game.frames(2);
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
            origin = range(valve.gameObject, "range-origin");
            target = range(valve.gameObject, "range-target");
            var racoon = on<RacoonUpdateTransfert>(valve.gameObject, "racoon");
            racoon.rangeOrigin = origin;
            racoon.rangeTarget = target;
            racoon.transfertType = eTransfertType.Instant;
            hold(valve, "state-default");
            GameObject off = Game.state(valve, "state-off");
            off.AddComponent<PropRacoonToggle>().targetName = "racoon";
            off.AddComponent<PropStayActive>();
        });
        origin.setProgress(0.4f);
        Game.frames(3);
        Assert.Equal(0.4f, target.getProgress(), 3);
        origin.setProgress(0.7f);
        Game.frames(3);
        Assert.Equal(0.7f, target.getProgress(), 3);
        valve.queueState("off");
        Game.frames(2);
        origin.setProgress(0.1f);
        Game.frames(3);
        Assert.Equal(0.7f, target.getProgress(), 3);
    }

    // a condition on the x (or y) position of a child at (1, 0), compared to 0 : true on x, false on y
    static ConditionComparePosition position(GameObject parent, bool x)
    {
        var c = on<ConditionComparePosition>(parent, x ? "is-right" : "is-up");
        c.targetToCompare = Game.child(c.gameObject, "dot").transform;
        c.targetToCompare.position = new Vector3(1f, 0f, 0f);
        c.Axe = x ? ConditionComparePosition.e2DAxe.Horizontal : ConditionComparePosition.e2DAxe.Vertical;
        c.compareType = MathTools.eComparisonType.Greater;
        return c;
    }

    static void set(object o, string field, object value) =>
        o.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(o, value);

    [Fact]
    public void comparisons_at_the_boundary_and_the_combine_modes()
    {
        var compares = new List<ConditionCompareRange>();
        ConditionComparePosition yes = null, no = null;
        var pairs = new List<ConditionsCombine>();
        var lists = new List<ConditionCombines>();
        ConditionReverse not = null;
        ConditionCompareRanges twoRanges = null;
        Game.load(l =>
        {
            PropBase p = Game.prop(l, "prop-logic");
            hold(p, "state-default");
            EngineRange half = range(p.gameObject, "range-half", 0.5f);
            for (int t = 0; t < 5; t++)
            {
                var c = on<ConditionCompareRange>(p.gameObject, "compare-" + t);
                c.rangeName = "range-half";
                c.compareType = (MathTools.eComparisonType)t;
                c.target = 0.5f;
                compares.Add(c);
            }
            yes = position(p.gameObject, true);
            no = position(p.gameObject, false);
            for (int t = 0; t < 4; t++)
            {
                var pair = on<ConditionsCombine>(p.gameObject, "pair-" + t);
                pair.condition1 = yes;
                pair.condition2 = no;
                pair.Operator = (ConditionsCombine.combineType)t;
                pairs.Add(pair);
                var list = on<ConditionCombines>(p.gameObject, "list-" + t);
                list.conditions = new Condition[] { yes, no };
                list.Operator = (ConditionCombines.combineType)t;
                lists.Add(list);
            }
            not = on<ConditionReverse>(p.gameObject, "not");
            not.condition = no;
            twoRanges = on<ConditionCompareRanges>(p.gameObject, "ranges");
            twoRanges.range1 = half;
            twoRanges.range2 = range(p.gameObject, "range-low", 0.2f);
            twoRanges.compareType = MathTools.eComparisonType.Greater;
        });
        // < <= == >= > of 0.5 against 0.5
        Assert.Equal(new float[] { 0, 1, 1, 1, 0 }, compares.ConvertAll(c => c.checkCondition()));
        Assert.Equal((1f, 0f), (yes.checkCondition(), no.checkCondition()));
        // and or nand nor of (true, false)
        Assert.Equal(new float[] { 0, 1, 1, 0 }, pairs.ConvertAll(c => c.checkCondition()));
        Assert.Equal(new float[] { 0, 1, 1, 0 }, lists.ConvertAll(c => c.checkCondition()));
        Assert.Equal(1f, not.checkCondition());
        Assert.Equal(1f, twoRanges.checkCondition());
        Assert.Equal(0.5f, Condition.checkConditions(new Condition[] { yes, no }));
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
            var half = Game.state(p, "state-half").AddComponent<PropChangeStateLocalConditions>();
            half.conditions = new[] { yes, no };
            half.comparisonType = MathTools.eComparisonType.GreaterEqual;
            half.thresholdValidation = 0.5f;
            half.validStateName = "open";
            var all = Game.state(p, "state-all").AddComponent<PropChangeStateLocalConditions>();
            all.conditions = new[] { yes, no };
            all.validStateName = "open";
            all.invalidStateName = "closed";
            GameObject branch = Game.state(p, "state-branch");
            var ifFalse = branch.AddComponent<PropConditionChangeStateIfFalse>();
            ifFalse.condition = no;
            ifFalse.threshold = 1f;
            ifFalse.comparaisionType = MathTools.eComparisonType.Equal;
            ifFalse.propNameFalse = "";
            ifFalse.stateFalse = "closed";
            branch.AddComponent<PropChangeStateNext>();
            GameObject wait = Game.state(p, "state-wait");
            wait.AddComponent<PropCheckCondition>().condition = no;
            wait.AddComponent<PropChangeStateNext>();
            hold(p, "state-open");
            hold(p, "state-closed");
        });
        p.queueState("half");
        Game.frames(3);
        Assert.Equal("state-open", Game.stateOf(p));
        p.queueState("all");
        Game.frames(3);
        Assert.Equal("state-closed", Game.stateOf(p));
        p.queueState("branch");
        Game.frames(3);
        Assert.Equal("state-closed", Game.stateOf(p));   // false : changed state, did not go on to the next state
        p.queueState("wait");
        Game.frames(10);
        Assert.Equal("state-wait", Game.stateOf(p));
        p.transform.Find("is-up/dot").position = new Vector3(1f, 1f, 0f);   // the "up" condition comes true
        Game.until(() => p.isAtState("open"), 5);
    }

    [Fact]
    public void collision_state_touch_and_range_conditions_give_0_or_1()
    {
        PropBase p = null;
        BoxCollider2D a = null, b = null;
        ConditionCollision touching = null, apart = null;
        ConditionPropLocalState local = null;
        ConditionIsTouch touch = null;
        ConditionIsFingerInCollider inBox = null;
        ConditionEngineRangeCheckProgress aim = null;
        ConditionEngineRangesCheckProgress average = null;
        EngineRange slow = null;
        Game.load(l =>
        {
            p = Game.prop(l, "prop-box");
            hold(p, "state-default");
            hold(p, "state-shut");
            a = on<BoxCollider2D>(p.gameObject, "box-a");
            b = on<BoxCollider2D>(p.gameObject, "box-b");
            b.transform.position = new Vector3(0.5f, 0f, 0f);
            touching = on<ConditionCollision>(p.gameObject, "touching");
            apart = on<ConditionCollision>(p.gameObject, "apart");
            foreach (var c in new[] { touching, apart })
            {
                set(c, "logicColliders", new Collider2D[] { a });
                set(c, "propColliders", new Collider2D[] { b });
            }
            set(apart, "needColStart", false);
            local = on<ConditionPropLocalState>(p.gameObject, "was-default");
            local.stateName = "default";
            local.checkPreviousFallback = true;
            touch = on<ConditionIsTouch>(p.gameObject, "touch");
            inBox = on<ConditionIsFingerInCollider>(p.gameObject, "in-box");
            inBox.colliderName = "box-a";
            slow = range(p.gameObject, "range-slow", 0f, 1f);
            aim = on<ConditionEngineRangeCheckProgress>(p.gameObject, "aim");
            aim.engineRange = slow;
            aim.useAim = true;
            average = on<ConditionEngineRangesCheckProgress>(p.gameObject, "average");
            average.engineRangesCheck = new[] {
                new EngineRangeCheck { engineRangeName = "range-slow" },
                new EngineRangeCheck { engineRangeName = "range-full", value = 1f } };
            average.thresholdValue = 0.5f;
            average.thresholdComparisonType = MathTools.eComparisonType.GreaterEqual;
            range(p.gameObject, "range-full", 1f);
        });
        Assert.Equal((1f, 0f), (touching.checkCondition(), apart.checkCondition()));
        b.transform.position = new Vector3(3f, 0f, 0f);
        Assert.Equal((0f, 1f), (touching.checkCondition(), apart.checkCondition()));

        Assert.Equal(1f, local.checkCondition());
        p.queueState("shut");
        Game.frames(2);
        Assert.Equal(1f, local.checkCondition());   // the previous state
        local.checkPreviousFallback = false;
        Assert.Equal(0f, local.checkCondition());

        Assert.Equal((0f, 0f), (touch.checkCondition(), inBox.checkCondition()));
        Host.touchBegin(0, Camera.main.WorldToScreenPoint(new Vector2(2f, 2f)));
        Game.frames(2);
        Assert.Equal((1f, 0f), (touch.checkCondition(), inBox.checkCondition()));
        Host.touchMove(0, Camera.main.WorldToScreenPoint(new Vector2(0.1f, 0.1f)));
        Game.frames(2);
        Assert.Equal((1f, 1f), (touch.checkCondition(), inBox.checkCondition()));
        Host.touchEnd(0);
        Game.frames(2);
        Assert.Equal(0f, touch.checkCondition());

        Assert.Equal((0f, 1f), (aim.checkCondition(), average.checkCondition()));   // one of two ranges full : 0.5
        slow.setProgress(1f);
        Game.frames(1);
        Assert.Equal(1f, aim.checkCondition());   // the aim, while the progress still eases
        Assert.True(slow.getProgress() < 0.5f);
    }
}
