/*
 * Boots the game and builds small levels in code to check the start-up path and the basics of the
 * prop state machine. The tests cover these points. Props start in their default state. An engine
 * object outside a framework root is refused and logged while the rest of the level still sets up.
 * A state runs its modules one after another before moving on. A queued state starts one frame
 * later. Sprite fades end on their colour. Each test builds its props and states inside the
 * callback given to Game.load and reads the results once load returns.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// [start] J01-J06: boot, the prop state machine and its modules, language
public class StartTests
{
    [Fact]
    public void J01_boot_loads_commons_sets_up_objects_and_launches_props()
    {
        // boot has to run first, because the loop below expects every scene listed in
        // SceneCommonAdder.commons to be loaded by then.
        Game.boot();
        foreach (string common in SceneCommonAdder.commons)
        {
            Assert.True(SceneFetcher.isSceneLoadedByName(common), common + " is not loaded");
        }
        // no object named trash may be left once boot is done.
        Assert.Null(GameObject.Find("trash"));

        PropBase door = null;
        GameObject level = Game.load(l =>
        {
            door = Game.prop(l, "prop-door");
            // the ten-second wait keeps the door parked in its default state for the whole test,
            // so stateOf can be read without the chain moving on.
            Game.state(door, "state-default").AddComponent<PropWait>().waitingTime = 10f;
            // this object is tagged DestroyAfterLoading and parented to the level, and the test
            // expects it to be gone once load returns.
            new GameObject("dropped") { tag = "DestroyAfterLoading" }.transform.SetParent(l.transform);
        });
        Assert.True(door.isLive());
        Assert.Equal("state-default", Game.stateOf(door));
        Assert.Null(GameObject.Find("dropped"));
        // a live prop must also be registered in the engine manager's list.
        Assert.Contains(door, EngineManager.get().list);
    }

    [Fact]
    public void an_engine_object_outside_a_framework_root_is_refused_and_the_rest_of_the_level_sets_up()
    {
        PropBase lost = null, late = null;
        Game.load(l =>
        {
            // loose-parts is a fresh root object rather than the level, so prop-stray sits outside
            // a framework carrier and is expected to be refused with the logged message.
            lost = Game.prop(new GameObject("loose-parts"), "prop-stray");
            Game.state(lost, "state-default").AddComponent<PropWait>();
            // this is a second fresh root, named in square brackets, and unlike loose-parts its
            // prop is expected to reach its default state.
            late = Game.prop(new GameObject("[late]"), "prop-b");
            Game.state(late, "state-default").AddComponent<PropWait>().waitingTime = 10f;
            // this tagged object has no parent at all and is still expected to be destroyed by the
            // load.
            new GameObject("dropped") { tag = "DestroyAfterLoading" };
        });
        // the refusal must not stop the load, so the setup-done log and the state of late are
        // still expected.
        Assert.False(lost.isLive());
        Assert.Contains(Game.logs, m => m.Contains("prop-stray need to be on a framework carrier"));
        Assert.Contains(Game.logs, m => m.Contains("loading process/setup done"));
        Assert.Equal("state-default", Game.stateOf(late));
        Assert.Null(GameObject.Find("dropped"));
    }

    [Fact]
    public void J02_state_runs_its_module_chain_in_order_then_the_next_state()
    {
        PropBase door = null;
        var calls = new List<string>();
        Game.load(l =>
        {
            door = Game.prop(l, "prop-door");
            GameObject closed = Game.state(door, "state-default");
            // each callback records the frame it fired on, so the gap between first and second
            // measures how long the wait held the chain.
            closed.AddComponent<PropCallback>().onLaunch = () => calls.Add("first " + Time.frameCount);
            closed.AddComponent<PropWait>().waitingTime = 0.2f;
            closed.AddComponent<PropCallback>().onLaunch = () => calls.Add("second " + Time.frameCount);
            // this module closes the chain and moves the door to state-open, the next state, once
            // both callbacks have run.
            closed.AddComponent<PropChangeStateNext>();
            GameObject open = Game.state(door, "state-open");
            open.AddComponent<PropCallback>().onLaunch = () => calls.Add("open");
            open.AddComponent<PropWait>().waitingTime = 10f;
        });
        // three entries means first, second and open have all been recorded.
        Game.until(() => calls.Count == 3);
        // for example, first 10 and second 17 give a gap of 7, which passes, while a gap under 6
        // means the wait did not hold the chain.
        int first = int.Parse(calls[0].Split(' ')[1]), second = int.Parse(calls[1].Split(' ')[1]);
        Assert.True(second - first >= 6, "the wait of 0.2s (6 frames) did not hold the chain: " + string.Join(" | ", calls));
        Assert.Equal("open", calls[2]);
        Assert.Equal("state-open", Game.stateOf(door));
    }

    [Fact]
    public void a_queued_state_starts_one_frame_later_and_an_unknown_one_is_refused()
    {
        PropBase door = null;
        int openedAt = -1;
        Game.load(l =>
        {
            door = Game.prop(l, "prop-door");
            Game.state(door, "state-default").AddComponent<PropWait>().waitingTime = 10f;
            GameObject open = Game.state(door, "state-open");
            open.AddComponent<PropCallback>().onLaunch = () => openedAt = Time.frameCount;
            open.AddComponent<PropWait>().waitingTime = 10f;
        });
        int queuedAt = Time.frameCount;
        // queueState returns the bare name it accepted, and the current state does not change
        // within the same frame.
        Assert.Equal("open", door.queueState("open"));
        Assert.Equal("state-default", Game.stateOf(door));
        Game.frames(1);
        // after exactly one frame the open state's launch callback has run.
        Assert.Equal(queuedAt + 1, openedAt);
        Assert.Equal("state-open", Game.stateOf(door));

        // an unknown name returns an empty string and is logged, and two more frames leave the
        // current state untouched.
        Assert.Equal(string.Empty, door.queueState("closed"));
        Assert.Contains(Game.logs, m => m.Contains("prop-door has no state <b>closed</b>"));
        Game.frames(2);
        Assert.Equal("state-open", Game.stateOf(door));
    }

    [Fact]
    public void a_sprite_fade_reaches_its_colour_and_calls_back_even_with_no_time()
    {
        Game.load(l => { });
        SpriteRenderer slow = new GameObject("slow").AddComponent<SpriteRenderer>(), instant = new GameObject("instant").AddComponent<SpriteRenderer>();
        int done = 0;
        // done counts callbacks, and both the 0.2 s fade and the zero-time fade must call back
        // within 15 frames and end on exact red.
        SpriteManager.fadeSprite(slow, 0.2f, Color.red, () => done++);
        SpriteManager.fadeSprite(instant, 0f, Color.red, () => done++);
        Game.until(() => done == 2, 15);
        Assert.Equal(Color.red, slow.color);
        Assert.Equal(Color.red, instant.color);
    }
}
