/*
 * Checks the rules the prop state machine and its modules rest on. Every test builds the same
 * two-prop level through level, then drives it with queueState, frame steps, key presses and
 * modules launched by hand. The door's default state gets the modules under test, and its open and
 * knock states only wait ten seconds, so they hold once reached. The lamp offers off and on states
 * as a target for modules that act on other props. door and lamp are static and reassigned by each
 * level call, so a test must call level before touching them.
 */
using UnityEngine;
using Xunit;

// [start] J02-J06: the rules that the prop state machine and its modules rest on
public class StateTests
{
    static PropBase door, lamp;

    // two props : a door whose default state runs the given modules, and a lamp with states off (default) and on
    static void level(System.Action<GameObject> defaultState, System.Action<PropBase> more = null)
    {
        Game.load(l =>
        {
            door = Game.prop(l, "prop-door");
            // defaultState runs before the door's other states are added, yet the modules it adds
            // can name those states, as the tests expect.
            defaultState(Game.state(door, "state-default"));
            Game.state(door, "state-open").AddComponent<PropWait>().waitingTime = 10f;
            Game.state(door, "state-event-knock").AddComponent<PropWait>().waitingTime = 10f;
            lamp = Game.prop(l, "prop-lamp");
            Game.state(lamp, "state-off").AddComponent<PropWait>().waitingTime = 10f;
            Game.state(lamp, "state-on").AddComponent<PropWait>().waitingTime = 10f;
            // more runs last, with the door, so any states or children it adds come after all the
            // standard ones.
            more?.Invoke(door);
        });
    }

    [Fact]
    public void J02_symbol_hides_renderers_until_shown_and_update_behaviours_play_from_the_default_state()
    {
        SpriteRenderer sprite = null;
        PubTransformRotationMomentum momentum = null;
        level(s => s.AddComponent<PropVisibility>(), d =>
        {
            // the sprite renderer is what PropVisibility is expected to hide, and the momentum
            // behaviour is expected to turn target from locator.
            sprite = Game.child(d.gameObject, "sprite").AddComponent<SpriteRenderer>();
            momentum = Game.child(d.gameObject, "momentum").AddComponent<PubTransformRotationMomentum>();
            momentum.locator = Game.child(d.gameObject, "locator").transform;
            momentum.target = Game.child(d.gameObject, "target").transform;
            // a 90 degree turn about z points locator's right axis straight up, and the final
            // assertion expects target's right axis to have gained a positive y.
            momentum.locator.eulerAngles = new Vector3(0, 0, 90);
        });
        Assert.True(sprite.enabled);
        door.queueState("open");
        Game.frames(2);
        // hide is called directly on the symbol sprite after the door has left its default state,
        // while the momentum is expected to have played since load.
        door.getSymbolSprite().hide();
        Assert.False(sprite.enabled);
        Assert.True(momentum.target.right.y > 0.1f, "the rotation momentum did not turn its target");
    }

    [Fact]
    public void J02_prop_events_are_active_only_in_event_states()
    {
        PropEvent knock = null;
        level(s => s.AddComponent<PropWait>().waitingTime = 10f, d =>
        {
            knock = Game.child(d.gameObject, "knock").AddComponent<PropEvent>();
            knock.eventName = "knock";
        });
        // the event module updates only while the door is in state-event-knock: false in default,
        // true in event-knock, then false again in open.
        Assert.False(knock.isUpdating());
        door.queueState("event-knock");
        Game.frames(2);
        Assert.True(knock.isUpdating());
        door.queueState("open");
        Game.frames(2);
        Assert.False(knock.isUpdating());
    }

    [Fact]
    public void J02_a_state_loop_restarts_its_chain_and_a_key_changes_state()
    {
        int launches = 0;
        level(s =>
        {
            s.AddComponent<PropCallback>().onLaunch = () => launches++;
            s.AddComponent<PropWait>().waitingTime = 0.1f;
            s.AddComponent<PropModuleStateLoop>();
            // this child becomes subs[0] of the default state, and it is launched by hand below
            // because nothing in the default chain launches it.
            Game.child(s, "sub-key").AddComponent<PropKeyToState>().stateName = "open";
        });
        door.getStateByName("default").owner.GetComponent<PropCallback>().onLaunch = () => launches++;
        // launching the key sub chain makes it listen for the key while the loop keeps restarting
        // the main chain.
        door.getStateByName("default").subs[0].callLaunch();
        Game.frames(30);
        // with a 0.1 s wait, 30 frames leave room for several passes, so at least three launches
        // show that the loop restarted the chain instead of stopping after one.
        Assert.True(launches >= 3, "the loop ran its chain " + launches + " times in a second");
        Assert.Equal("state-default", Game.stateOf(door));

        // holding space for three frames is what the key module must turn into a change to
        // state-open.
        Host.key(KeyCode.Space, true);
        Game.frames(3);
        Host.key(KeyCode.Space, false);
        Assert.Equal("state-open", Game.stateOf(door));
    }

    [Fact]
    public void J03_change_state_modules_queue_the_named_states_of_other_props()
    {
        level(s =>
        {
            var many = s.AddComponent<PropChangeStates>();
            // the lamp and its state are named without their prop- and state- prefixes, while the
            // group module matches any prop whose name contains door, which here is the door
            // itself.
            many.infos = new[] { new PropInfo { propName = "lamp", propState = "on" } };
            var group = s.AddComponent<PropChangeGroupState>();
            group.propNamePart = "door";
            group.stateName = "open";
        });
        Game.until(() => lamp.isAtState("on") && door.isAtState("open"), 30);
    }

    [Fact]
    public void J03_a_change_state_without_a_prop_name_changes_its_own_prop_from_the_first_load()
    {
        level(s =>
        {
            s.AddComponent<PropWait>().waitingTime = 0.2f;
            // no prop name is set, so the module acts on the door it sits on, and the door has to
            // reach open shortly after the 0.2 s wait of the first load.
            s.AddComponent<PropChangeState>().stateName = "open";
        });
        Game.until(() => door.isAtState("open"), 15);
    }

    [Fact]
    public void a_higher_priority_queued_state_is_not_replaced_by_a_lower_one()
    {
        level(s => s.AddComponent<PropWait>().waitingTime = 10f);
        // the third argument is a priority, so open is queued at 2 and event-knock at 0 in the
        // same frame, and the lower one must not replace the higher.
        door.queueState("open", false, 2);
        door.queueState("event-knock", false, 0);
        Game.frames(2);
        Assert.Equal("state-open", Game.stateOf(door));
    }

    [Fact]
    public void J03_reset_state_relaunches_its_state_and_random_change_picks_another_state()
    {
        int launches = 0;
        level(s =>
        {
            // the callback starts with no handler and gets one after load, through the default
            // state's owner.
            s.AddComponent<PropCallback>();
            s.AddComponent<PropWait>().waitingTime = 0.1f;
            s.AddComponent<PropResetState>();
        }, d =>
        {
            GameObject random = Game.state(lamp, "state-random");
            var pick = random.AddComponent<PropChangeStateRandom>();
            // the filter o matches off and on, and also random itself, yet the test expects the
            // pick to land on on or off.
            pick.stateNameFilter = "o";
        });
        door.getStateByName("default").owner.GetComponent<PropCallback>().onLaunch = () => launches++;
        Game.frames(30);
        // a chain ending in reset with a 0.1 s wait must relaunch at least three times in 30
        // frames.
        Assert.True(launches >= 3, "reset relaunched the state " + launches + " times in a second");

        lamp.queueState("random");
        Game.frames(4);
        Assert.True(lamp.isAtState("on") || lamp.isAtState("off"));
    }

    [Fact]
    public void J04_sub_state_modules_launch_toggle_and_stop_sub_chains()
    {
        level(s =>
        {
            // this launches the blink sub chain, whose ten-second wait keeps it active until
            // something stops it.
            s.AddComponent<PropChangeSubState>().subStateName = "blink";
            s.AddComponent<PropWait>().waitingTime = 10f;
            GameObject blink = Game.child(s, "sub-blink");
            blink.AddComponent<PropCallback>();
            blink.AddComponent<PropWait>().waitingTime = 10f;
            Game.child(s, "sub-toggle").AddComponent<PropToggleSubStates>().subStateName = new[] { "blink" };
            Game.child(s, "sub-stop").AddComponent<PropStopAllSubStates>();
        });
        PropState state = door.getStateByName("default");
        // the test takes subs in the order the children were added: blink, toggle, stop.
        PropModule blinkSub = state.subs[0];
        Game.until(() => blinkSub.isStateActive(), 10);

        state.subs[1].callLaunch();   // toggle : the running blink stops
        Assert.False(blinkSub.isStateActive());
        state.subs[1].callLaunch();   // toggle again : it runs
        Assert.True(blinkSub.isStateActive());
        state.subs[2].callLaunch();   // stop all
        Assert.False(blinkSub.isStateActive());
    }

    [Fact]
    public void J05_state_checks_hold_the_chain_until_the_other_prop_is_in_state()
    {
        level(s =>
        {
            // both checks wait for lamp on, and only once both pass does PropChangeStateNext move
            // the door to open.
            var check = s.AddComponent<PropCheckState>();
            check.propName = "lamp";
            check.stateName = "on";
            var checks = s.AddComponent<PropCheckStates>();
            checks.states = new[] { new PropStateCheck { propName = "lamp", stateName = "on" } };
            s.AddComponent<PropChangeStateNext>();
        });
        // ten frames with the lamp still off must leave the door in default.
        Game.frames(10);
        Assert.Equal("state-default", Game.stateOf(door));
        lamp.queueState("on");
        Game.until(() => door.isAtState("open"), 10);
    }

    [Fact]
    public void J06_language_texts_cycle_and_tell_listeners()
    {
        Game.boot();
        LocalizationManager lm = LocalizationManager.manager;
        string heard = null;
        // the handler records the language code passed on each change.
        lm.onLanguageChange += l => heard = l;
        lm.setupLanguage("fr");
        Assert.Equal("fr", heard);
        string fr = LocalizationManager.getContent("menu-continue");
        // starting from fr, the test expects nextLanguage to give en and then fr again, with the
        // stored preference and the texts following.
        lm.nextLanguage();
        Assert.Equal("en", heard);
        Assert.Equal("en", LocalizationManager.getLanguagePref());
        Assert.NotEqual(fr, LocalizationManager.getContent("menu-continue"));
        lm.nextLanguage();
        Assert.Equal("fr", heard);

        heard = null;
        level(s => s.AddComponent<PropWait>());   // each scene setup tells the language again
        Assert.Equal("fr", heard);
    }

    [Fact]
    public void J03_a_random_change_with_one_or_no_matching_state_or_no_prop_ends_its_module()
    {
        level(s => s.AddComponent<PropWait>().waitingTime = 10f, d =>
        {
            Game.state(lamp, "state-random").AddComponent<PropChangeStateRandom>().stateNameFilter = "random";   // only its own state
            GameObject empty = Game.state(lamp, "state-empty");
            empty.AddComponent<PropChangeStateRandom>().stateNameFilter = "nothing";
            // the random module finds no match here and must end, so that this local change to on
            // can run after it.
            empty.AddComponent<PropChangeStateLocal>().stateName = "on";
            // this random change names a prop that does not exist.
            Game.state(lamp, "state-absent").AddComponent<PropChangeStateRandom>().propName = "prop-nowhere";
        });
        Assert.Equal("state-default", Game.stateOf(door));   // the level's setup went through
        lamp.queueState("random");
        // frames runs on a worker task capped at five seconds, so a module that never ends fails
        // the test instead of hanging it.
        Assert.True(System.Threading.Tasks.Task.Run(() => Game.frames(3)).Wait(5000), "the random change never ended");
        lamp.queueState("empty");
        Game.until(() => lamp.isAtState("on"), 5);
    }

    [Fact]
    public void J03_a_next_state_module_whose_prop_is_absent_lets_the_chain_go_on()
    {
        level(s =>
        {
            // the next-state module names an absent prop, and the chain must still reach the
            // PropChangeState after it.
            s.AddComponent<PropChangeStateNext>().propName = "prop-nowhere";
            s.AddComponent<PropChangeState>().stateName = "open";
        });
        Game.until(() => door.isAtState("open"), 10);
    }

    [Fact]
    public void J05_a_state_check_on_an_absent_prop_lets_the_level_start_and_holds_its_chain()
    {
        level(s => s.AddComponent<PropWait>().waitingTime = 10f, d =>
        {
            GameObject wait = Game.state(d, "state-wait");
            var check = wait.AddComponent<PropCheckState>();
            (check.propName, check.stateName) = ("prop-nowhere", "on");
            // the check on an absent prop must hold the chain here, so this module is never
            // reached.
            wait.AddComponent<PropChangeStateNext>();
        });
        Assert.Equal("state-default", Game.stateOf(door));   // the level's setup went through
        door.queueState("wait");
        // the door stays in wait, the missing target is logged, and no log line may start with
        // Exception.
        Game.frames(5);
        Assert.Equal("state-wait", Game.stateOf(door));
        Assert.Contains(Game.logs, g => g.Contains("~PropCheckState~ not prop target ref"));
        Assert.DoesNotContain(Game.logs, g => g.StartsWith("Exception"));
    }
}
