using UnityEngine;
using Xunit;

// [input] J07-J09, J13, J14: touches become fingers, interactors react, modules watch and command them
public class InputTests
{
    /// <summary>
    /// Every interactor collider in these tests, and each slider knob, is put on this layer.
    /// </summary>
    static readonly int inputLayer = LayerMask.NameToLayer("input");

    static void press(Vector2 world) => Game.press(world);
    static void move(Vector2 world) => Game.move(world);
    static void release() => Game.release();

    // an interactor of type T on a state object holding a box collider of the input layer at position
    static T interactor<T>(GameObject state, Vector2 position, float size = 1f) where T : InteractorBase
    {
        state.layer = inputLayer;
        state.transform.position = position;
        // A square box of side size centred on position, e.g. at (1, 2) with size 1 it spans x 0.5
        // to 1.5 and y 1.5 to 2.5.
        state.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        return state.AddComponent<T>();
    }

    [Fact]
    public void J07_a_touch_reaches_the_interactor_under_it_and_a_locker_blocks_it()
    {
        InteractorButton button = null;
        InteractionLocker locker = null;
        Game.load(l =>
        {
            PropBase prop = Game.prop(l, "prop-button");
            button = interactor<InteractorButton>(Game.state(prop, "state-default"), new Vector2(1f, 2f));
            locker = Game.child(l, "locker").AddComponent<InteractionLocker>();
        });
        // Far outside the button's box : the finger exists at this world position but touches
        // nothing.
        press(new Vector2(-1.5f, -3f));
        Assert.False(button.isTouching());
        InputTouchFinger finger = InputTouchBridge.get().getFingerByIndex(0);
        // Compared to 2 decimals, since the position goes to screen space and back.
        Assert.Equal(-1.5f, finger.worldPosition.x, 2);
        Assert.Empty(finger.touchedObjects);
        release();

        press(new Vector2(1.2f, 2.3f));
        // The button only sees the touch after a frame.
        Game.frames(1);
        Assert.True(button.isTouching());
        // With no variation speed set, that one frame takes it to full.
        Assert.True(button.isFull());
        Assert.Same(button, InputTouchBridge.get().getFingerByIndex(0).captured);
        release();
        Game.frames(1);
        Assert.False(button.isTouching());
        Assert.True(button.isEmpty());

        // While the locker is shown, a press right on the button's centre does not reach it.
        locker.eventVisibility(null, true);
        press(new Vector2(1f, 2f));
        Assert.False(button.isTouching());
        release();
        // Hidden again after the check.
        locker.eventVisibility(null, false);
    }

    [Fact]
    public void J07_focus_module_waits_for_the_application_focus()
    {
        PropBase prop = null;
        Game.load(l =>
        {
            new GameObject("[focus]").AddComponent<FocusManager>();
            prop = Game.prop(l, "prop-app");
            // The default state waits 10 s so the prop stays in it until a state is queued.
            Game.state(prop, "state-default").AddComponent<PropWait>().waitingTime = 10f;
            GameObject s = Game.state(prop, "state-paused");
            s.AddComponent<PropModFocus>();
            s.AddComponent<PropChangeStateNext>();
            Game.state(prop, "state-resumed").AddComponent<PropWait>().waitingTime = 10f;
        });
        // Focus is lost before the paused state starts, so its focus module holds the chain for
        // the 5 frames.
        Host.focus(false);
        prop.queueState("paused");
        Game.frames(5);
        Assert.Equal("state-paused", Game.stateOf(prop));
        Host.focus(true);
        // Once focus is back, the next state follows within 10 frames.
        Game.until(() => prop.isAtState("resumed"), 10);
    }

    [Fact]
    public void J08_a_switch_flips_on_each_touch_and_a_tap_calls_back()
    {
        InteractorSwitch lamp = null;
        InteractorTap bell = null;
        int taps = 0;
        Game.load(l =>
        {
            PropBase prop = Game.prop(l, "prop-panel");
            GameObject s = Game.state(prop, "state-default");
            lamp = interactor<InteractorSwitch>(Game.child(s, "lamp"), new Vector2(-1f, 0f));
            bell = interactor<InteractorTap>(Game.child(s, "bell"), new Vector2(1f, 0f));
        });
        bell.onTap = count => taps = count;
        // Press and release in the same frame flip the switch; the 2 frames let it settle at full.
        press(new Vector2(-1f, 0f)); release();
        Game.frames(2);
        Assert.True(lamp.isFull());
        press(new Vector2(-1f, 0f)); release();
        Game.frames(2);
        Assert.True(lamp.isEmpty());

        // A press released at once is a tap, and onTap gets the count.
        press(new Vector2(1f, 0f)); release();
        Assert.Equal(1, taps);
        // Held for 10 frames it is no tap, and the count stays at 1.
        press(new Vector2(1f, 0f)); Game.frames(10); release();
        Assert.Equal(1, taps);
    }

    [Fact]
    public void J08_a_slow_button_fills_while_held_and_falls_back_at_its_speed_on_release()
    {
        InteractorButton button = null;
        Game.load(l =>
        {
            button = interactor<InteractorButton>(Game.state(Game.prop(l, "prop-button"), "state-default"), Vector2.zero);
            // At 2 a second and about 30 frames a second, filling takes about 15 frames, within
            // the 20 allowed.
            button.variationSpeed = 2f;
        });
        press(Vector2.zero);
        Game.until(() => button.isFull(), 20);
        release();
        Game.frames(5);
        // 5 frames are about 0.17 s, a drop of about 0.33 from full, so about 0.67.
        Assert.InRange(button.getProgress(), 0.5f, 0.8f);
        // The remaining 0.67 at 2 a second takes about 10 frames.
        Game.until(() => button.isEmpty(), 12);
    }

    [Fact]
    public void J09_a_drag_moves_its_target_and_a_slider_gives_its_progress()
    {
        PropBase box = null;
        InteractorSlider slider = null;
        Game.load(l =>
        {
            box = Game.prop(l, "prop-box");
            box.transform.position = new Vector3(0f, 2f, 0f);
            // The drag's box is centred on the box prop at (0, 2), where the press lands.
            interactor<InteractorDrag>(Game.state(box, "state-default"), new Vector2(0f, 2f));
            PropBase rail = Game.prop(l, "prop-rail");
            slider = interactor<InteractorSlider>(Game.state(rail, "state-default"), new Vector2(0f, -2f), 0.5f);
            slider.target = Game.child(rail.gameObject, "knob").transform;
            slider.target.localPosition = new Vector3(-1f, -2f, 0f);
            slider.target.gameObject.layer = inputLayer;
            // The press at (-1, -2) is outside the slider's 0.5 box at (0, -2), so the grab goes
            // through this knob box.
            slider.target.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        });
        press(new Vector2(0f, 2f));
        move(new Vector2(1f, 3f));
        Game.frames(1);
        // Dragged by (1, 1) from (0, 2), the prop follows to (1, 3).
        Assert.True(Vector3.Distance(new Vector3(1f, 3f, 0f), box.transform.position) < 0.01f);
        release();

        press(new Vector2(-1f, -2f));
        move(new Vector2(0f, -2f));
        Game.frames(2);
        // The knob moved from x -1 to 0 : half way along, progress 0.5.
        Assert.Equal(0.5f, slider.getProgress(), 1);
        Assert.Equal(0f, slider.target.localPosition.x, 1);
        release();
    }

    [Fact]
    public void J09_a_progress_interactor_pushed_past_half_snaps_full_on_release()
    {
        InteractorProgress push = null;
        Game.load(l =>
        {
            PropBase prop = Game.prop(l, "prop-lever");
            GameObject s = Game.state(prop, "state-default");
            // The controller is an Animation holding an empty clip under the name test_progress.
            var clip = new AnimationClip();
            Animation animation = s.AddComponent<Animation>();
            animation.clip = clip;
            animation.AddClip(clip, "test_progress");
            push = interactor<InteractorProgress>(s, Vector2.zero);
            push.controller = animation;
        });
        // Host takes screen positions, so the origin is turned into one.
        Vector2 at = Game.screen(Vector2.zero);
        Host.touchBegin(0, at);
        // 80 moves of 4 to the right, one step after each, up to 320 from where the touch began.
        for (int i = 1; i <= 80; i++) { Host.touchMove(0, at + new Vector2(4f * i, 0f)); Host.step(); }
        // Past half but not full while still held.
        Assert.InRange(push.getProgress(), 0.5f, 0.99f);
        // Released over 2 frames, a progress past half snaps to full.
        Game.release(2);
        Assert.Equal(1f, push.getProgress());
    }

    [Fact]
    public void J13_interactor_watching_modules_end_their_chain_on_a_touch_and_a_click()
    {
        PropBase door = null;
        Game.load(l =>
        {
            door = Game.prop(l, "prop-door");
            GameObject s = Game.state(door, "state-default");
            var handle = interactor<InteractorDrag>(Game.child(s, "handle"), new Vector2(0f, 0f));
            // The default state ends when the handle is touched, then goes on to ajar.
            s.AddComponent<PropInteractor>().interactor = handle;
            s.AddComponent<PropChangeStateNext>();
            GameObject ajar = Game.state(door, "state-ajar");
            // In ajar the chain ends only on a click of the same handle.
            ajar.AddComponent<PropInteractorClick>().interactor = handle;
            ajar.AddComponent<PropChangeStateNext>();
            Game.state(door, "state-open").AddComponent<PropWait>().waitingTime = 10f;
        });
        press(Vector2.zero);
        Game.until(() => door.isAtState("ajar"), 10);
        // 30 frames of holding, far longer than the 2 frames of the click below.
        Game.frames(30);
        release();
        Game.frames(3);
        Assert.Equal("state-ajar", Game.stateOf(door));   // held too long : not a click
        // A press of 2 frames counts as a click, and the door opens.
        press(Vector2.zero);
        Game.frames(2);
        release();
        Game.until(() => door.isAtState("open"), 10);
    }

    [Fact]
    public void J14_interactor_commanding_modules_deactivate_add_range_and_freeze()
    {
        PropBase panel = null;
        InteractorButton button = null;
        Game.load(l =>
        {
            panel = Game.prop(l, "prop-panel");
            GameObject s = Game.state(panel, "state-default");
            button = interactor<InteractorButton>(Game.child(s, "button"), new Vector2(0f, 0f));
            s.AddComponent<PropWait>().waitingTime = 10f;
            GameObject off = Game.state(panel, "state-off");
            // The off state adds 0.5 to the button's range, waits 0.1 s, then deactivates it and
            // holds.
            var add = off.AddComponent<PropInteractorAddRange>();
            add.target = button;
            add.qtyToAdd = 0.5f;
            off.AddComponent<PropWait>().waitingTime = 0.1f;
            var deactivate = off.AddComponent<PropInteractorActivation>();
            deactivate.interactor = button;
            deactivate.activeState = false;
            off.AddComponent<PropWait>().waitingTime = 10f;
        });
        panel.queueState("off");
        // 10 frames are well past the 0.1 s wait, so both modules have run.
        Game.frames(10);
        // From empty, the 0.5 added.
        Assert.Equal(0.5f, button.getProgress(), 2);
        press(Vector2.zero);
        // Deactivated, the button ignores a press on its centre.
        Assert.False(button.isTouching());
        release();
    }

    [Fact]
    public void J13_check_click_modules_pass_on_a_press_and_a_release_on_an_interactor_only()
    {
        PropBase down = null, up = null;
        Game.load(l =>
        {
            interactor<InteractorButton>(Game.state(Game.prop(l, "prop-button"), "state-default"), new Vector2(1f, 2f));
            down = Game.prop(l, "prop-down");
            up = Game.prop(l, "prop-up");
            foreach (PropBase p in new[] { down, up })
            {
                GameObject s = Game.state(p, "state-default");
                // The down prop passes on the press, the up prop on the release.
                s.AddComponent<PropCheckClickInterractor>().clickEvent = p == up ? PropCheckClickInterractor.clickState.OnClickUp : PropCheckClickInterractor.clickState.OnClickDown;
                s.AddComponent<PropChangeStateNext>();
                Game.state(p, "state-clicked").AddComponent<PropWait>().waitingTime = 10f;
            }
        });
        // Off the button at (1, 2) : neither module passes.
        press(new Vector2(-1f, -2f));
        release();
        Game.frames(2);
        Assert.Equal("state-default", Game.stateOf(down));
        Assert.Equal("state-default", Game.stateOf(up));
        press(new Vector2(1f, 2f));
        // On the button the down prop passes at once, while the up prop waits for the release.
        Game.until(() => down.isAtState("clicked"), 5);
        Assert.Equal("state-default", Game.stateOf(up));
        release();
        Game.until(() => up.isAtState("clicked"), 5);
    }

    [Fact]
    public void a_flick_is_measured_from_where_the_touch_began_and_a_turned_slider_keeps_the_grab_point()
    {
        InteractorFlick flick = null;
        InteractorSlider slider = null;
        int flicks = 0;
        Game.load(l =>
        {
            // The card's box is 3 wide, from x -1.5 to 1.5 at y -3.
            flick = interactor<InteractorFlick>(Game.state(Game.prop(l, "prop-card"), "state-default"), new Vector2(0f, -3f), 3f);
            PropBase dial = Game.prop(l, "prop-dial");
            dial.transform.position = new Vector3(0f, 2f, 0f);
            dial.transform.rotation = Quaternion.Euler(0f, 0f, 90f);  // its slider runs up the screen
            // The slider's own box at (3, 2) is away from the finger, so only the knob's box is
            // under it.
            slider = interactor<InteractorSlider>(Game.state(dial, "state-default"), new Vector2(3f, 2f), 0.5f);
            slider.target = Game.child(dial.gameObject, "knob").transform;
            // Local (-1, 0) turned 90 degrees sits at world (0, 1); its box of 1 spans y 0.5 to
            // 1.5, so (0.4, 1) grabs it.
            slider.target.localPosition = new Vector3(-1f, 0f, 0f);
            slider.target.gameObject.layer = inputLayer;
            slider.target.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
        });
        flick.onFlick = () => flicks++;
        press(new Vector2(1.2f, -3f)); release();          // a touch off its centre that does not move
        Assert.Equal(0, flicks);
        press(new Vector2(-1.2f, -3f)); move(new Vector2(0.2f, -3f)); release();
        Assert.Equal(1, flicks);                           // a swipe of 1.4 along its direction

        press(new Vector2(0.4f, 1f));                      // the knob grabbed off its centre
        move(new Vector2(0.4f, 2f));
        Game.frames(2);
        // Moved up by 1, the knob goes from local x -1 to 0 : progress 0.5, the 0.4 across the
        // slider left out.
        Assert.Equal(0.5f, slider.getProgress(), 2);
        Assert.Equal(0f, slider.target.localPosition.x, 2);
        release();
    }

    [Fact]
    public void a_module_lerping_an_interactor_range_reaches_its_target_and_ends()
    {
        PropBase prop = null;
        Game.load(l =>
        {
            prop = Game.prop(l, "prop-lid");
            GameObject s = Game.state(prop, "state-default");
            var set = s.AddComponent<PropSetInteractorRange>();
            set.input = interactor<InteractorDrag>(Game.child(s, "lid"), Vector2.zero);
            set.targetProgress = 1f;
            set.speedToTarget = 5f;
            // A private field, set as the scene holds it.
            typeof(PropSetInteractorRange).GetField("lerpTowardRange", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(set, true);
            s.AddComponent<PropChangeStateNext>();
            Game.state(prop, "state-open").AddComponent<PropWait>().waitingTime = 10f;
        });
        // At speed 5 toward 1, the lerp reaches its target and the chain goes on to open within
        // 120 frames.
        Game.until(() => prop.isAtState("open"), 120);
    }
}
