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

    // a prop "prop-sender" whose states state-<event> each send that event to the logic, as a level's buttons do
    static PropBase sender(GameObject level, MachineLogic logic, params string[] events)
    {
        PropBase prop = Game.prop(level, "prop-sender");
        hold(prop, "state-default");
        foreach (string e in events)
        {
            GameObject s = Game.state(prop, "state-" + e);
            var send = s.AddComponent<PropSendEventToLogics>();
            (send.logics, send.eventName) = (new[] { logic }, e);
            s.AddComponent<PropWait>().waitingTime = 100f;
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
}
