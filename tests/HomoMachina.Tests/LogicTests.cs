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
}
