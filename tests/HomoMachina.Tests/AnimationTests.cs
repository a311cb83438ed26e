/*
 * Tests of the animation modules, state behaviours and Spine components, run by building a level
 * in code through the Game helper, stepping frames and asserting on animator state, parameters or
 * the prop's current state. Most tests build a door prop whose state children carry the modules
 * under test; these modules drive a child Animator named "anim" through a controller made in code
 * with addState, addParameter and addTransition. The helpers share the static door field: level
 * and the Spine tests set it inside the load builder, before spine() reads it. PropWait and
 * PropChangeStateNext set the pace of the chain: a module that ends lets the prop move from
 * "state-default" to "state-open", and the test checks when that happens.
 */
using System.Linq;
using Spine;
using Spine.Unity;
using UnityEngine;
using Xunit;

// [animation] J59-J61: animator modules, animator state behaviours, Spine
public class AnimationTests
{
    /// <summary>
    /// Shared by the helpers and the tests; each test that reads it sets it again inside its own
    /// Game.load builder, so no value is carried over from one test to the next.
    /// </summary>
    static PropBase door;

    static AnimationClip clip(string name, float length, bool loop = false) => new AnimationClip { name = name, length = length, isLooping = loop };

    static Animator animator(GameObject parent, string name, RuntimeAnimatorController controller)
    {
        Animator a = Game.child(parent, name).AddComponent<Animator>();
        a.runtimeAnimatorController = controller;
        return a;
    }

    // a door prop whose default state runs the given modules, with an animator "anim" of the given controller,
    // then a state "open" (a long wait unless given)
    static Animator level(RuntimeAnimatorController controller, System.Action<GameObject> defaultState, System.Action<GameObject> open = null)
    {
        // Assigned inside the builder, so the returned animator is only set if Game.load has run
        // the builder by the time it returns, as every caller here expects.
        Animator anim = null;
        Game.load(l =>
        {
            door = Game.prop(l, "prop-door");
            anim = animator(door.gameObject, "anim", controller);
            defaultState(Game.state(door, "state-default"));
            GameObject s = Game.state(door, "state-open");
            // Without an open builder, the open state only waits 10 seconds, so the door stays in
            // "state-open" while the test checks it.
            if (open != null) open(s); else s.AddComponent<PropWait>().waitingTime = 10f;
        });
        return anim;
    }

    /// <summary>
    /// Sets animatorName to "anim", the child name level gives the animator; the clip name defaults
    /// to "open".
    /// </summary>
    static T module<T>(GameObject state, string animName = "open") where T : PropAnimator
    {
        T m = state.AddComponent<T>();
        m.animatorName = "anim";
        m.animName = animName;
        return m;
    }

    /// <summary>
    /// Layer 0 is the only layer the controllers here have.
    /// </summary>
    static AnimatorStateInfo info(Animator a) => a.GetCurrentAnimatorStateInfo(0);

    [Fact]
    public void J59_a_prop_animator_plays_its_clip_from_start_to_end_then_the_chain_goes_on()
    {
        Animator anim = level(new RuntimeAnimatorController().addState("closed", null).addState("open", clip("open", 1f)), s =>
        {
            module<PropAnimator>(s);
            s.AddComponent<PropChangeStateNext>();
        });
        // After 15 frames the one-second clip is expected to be partway through (between 0.3 and
        // 0.7), and the chain is still in the default state because the module has not ended.
        Game.frames(15);
        Assert.True(info(anim).IsName("open") && info(anim).normalizedTime > 0.3f && info(anim).normalizedTime < 0.7f, "at " + info(anim).normalizedTime);
        Assert.Equal("state-default", Game.stateOf(door));
        Game.until(() => door.isAtState("open"), 30);
        // The clip is not looping, so it is expected to stop exactly at its end (1) rather than
        // wrap to 0.
        Assert.Equal(1f, info(anim).normalizedTime);
    }

    [Fact]
    public void J59_an_interruptable_clip_held_to_its_end_goes_on_and_released_early_slips_back()
    {
        level(new RuntimeAnimatorController().addState("pull", clip("pull", 0.5f)), s =>
        {
            s.AddComponent<PropWait>().waitingTime = 10f;
            GameObject grip = Game.child(door.gameObject, "grip");
            grip.layer = LayerMask.NameToLayer("input");
            grip.AddComponent<BoxCollider2D>();
            GameObject p = Game.state(door, "state-pull");
            var pull = module<PropAnimatorInterruptable>(p, "pull");
            (pull.type, pull.interactor) = (PropAnimatorInterruptable.InterruptionType.BackToStart, grip.AddComponent<InteractorButton>());
            pull.stateOnBackToStart = new PropInfo { propName = "door", propState = "slip" };
            p.AddComponent<PropChangeStateNext>();
        }, open =>
        {
            open.AddComponent<PropWait>().waitingTime = 10f;
            Game.state(door, "state-slip").AddComponent<PropWait>().waitingTime = 10f;
        });
        void pull(int frames)
        {
            // The grip's collider is on the input layer at the door's origin, so pressing at
            // Vector2.zero hits it.
            Game.press(Vector2.zero, 2);
            door.queueState("pull");
            Game.frames(frames);
            Game.release(5);
        }
        // A 25-frame hold is expected to outlast the 0.5-second pull clip, so the chain reaches
        // "state-open"; the 8-frame hold that follows is expected to release it early, so it goes
        // to "slip".
        pull(25);
        Assert.Equal("state-open", Game.stateOf(door));
        pull(8);
        Game.until(() => door.isAtState("slip"), 20);
    }

    [Fact]
    public void J59_set_modules_write_the_animator_parameters_and_a_state_check_waits_for_the_trigger_to_act()
    {
        var controller = new RuntimeAnimatorController().addParameter("open", AnimatorControllerParameterType.Bool)
            .addParameter("speed", AnimatorControllerParameterType.Float).addParameter("knock", AnimatorControllerParameterType.Trigger)
            .addState("idle", clip("idle", 1f, true)).addState("knocked", clip("knocked", 1f)).addTransition("idle", "knocked", "knock");
        Animator anim = level(controller, s =>
        {
            var b = s.AddComponent<PropAnimatorSetBool>();
            (b.animatorName, b.parameterName, b.targetValue) = ("anim", "open", PropAnimatorSetBool.changeType.Toggle);
            var f = s.AddComponent<PropAnimatorSetFloat>();
            (f.animatorName, f.parameterName, f.value) = ("anim", "speed", Game.child(door.gameObject, "range").AddComponent<EngineRange>());
            // The float module is expected to write the range's start value, so "speed" reads
            // 0.25.
            f.value.startAt = 0.25f;
            var t = s.AddComponent<PropAnimatorSetTrigger>();
            (t.animatorName, t.parameterName) = ("anim", "knock");
            // The check holds the chain until the trigger has moved the animator from "idle" to
            // "knocked"; the later assertion uses the full "Base Layer.knocked" path.
            var check = s.AddComponent<PropCheckAnimatorState>();
            (check.animName, check.animator) = ("knocked", door.transform.Find("anim").GetComponent<Animator>());
            // With no value set, this module is expected to leave the animator disabled, as the
            // last assertion checks.
            s.AddComponent<PropAnimatorSetEnabled>().animatorName = "anim";
            s.AddComponent<PropChangeStateNext>();
        });
        Game.until(() => door.isAtState("open"), 10);
        Assert.True(anim.GetBool("open"));
        Assert.Equal(0.25f, anim.GetFloat("speed"));
        Assert.True(info(anim).IsName("Base Layer.knocked"));
        Assert.False(anim.enabled);
    }

    [Fact]
    public void a_reversed_clip_ends_at_its_start_and_plays_none_and_a_looping_clip_holds_the_chain()
    {
        var controller = new RuntimeAnimatorController().addState("None", null).addState("open", clip("open", 1f)).addState("spin", clip("spin", 0.5f, true));
        PropAnimatorReverse reverse = null;
        Animator anim = level(controller, s =>
        {
            // playNoneAtEnd makes the animator expected to end in the "None" state;
            // PropAnimatorCheck holds the chain until the reversed player is done.
            reverse = module<PropAnimatorReverse>(s);
            reverse.playNoneAtEnd = true;
            reverse.startChildOnLaunch = true;
            s.AddComponent<PropAnimatorCheck>().animator = reverse;
            s.AddComponent<PropChangeStateNext>();
        }, open =>
        {
            module<PropAnimator>(open, "spin");
            open.AddComponent<PropChangeStateNext>();
        });
        Game.frames(10);
        // Played backwards from the end of the one-second clip, the time ratio is expected to fall
        // from 1, so after 10 frames it lies between 0.5 and 0.8.
        Assert.True(reverse.getCurrentTimeRatio() < 0.8f && reverse.getCurrentTimeRatio() > 0.5f);
        Game.until(() => reverse.getPlayer().isDone(), 30);
        Assert.True(info(anim).IsName("None"));
        Game.until(() => door.isAtState("open"), 3);
        // "spin" loops, so the module never ends and after 60 more frames the chain is still in
        // "state-open".
        Game.frames(60);
        Assert.Equal("state-open", Game.stateOf(door));
        Assert.True(info(anim).IsName("spin"));
    }

    [Fact]
    public void an_interactor_animator_follows_its_range_and_never_ends()
    {
        EngineRange range = null;
        PropAnimatorInteractor follow = null;
        Animator anim = level(new RuntimeAnimatorController().addState("open", clip("open", 2f)), s =>
        {
            range = Game.child(door.gameObject, "range").AddComponent<EngineRange>();
            // The clip time follows the range: a start value of 0.4 gives a normalizedTime of 0.4
            // on the two-second clip.
            range.startAt = 0.4f;
            follow = module<PropAnimatorInteractor>(s);
            follow.inputName = "range";
            s.AddComponent<PropChangeStateNext>();
        });
        Game.frames(3);
        Assert.Equal(0.4f, info(anim).normalizedTime, 3);
        range.setProgress(1f);
        Game.frames(30);
        Assert.Equal(1f, info(anim).normalizedTime, 3);
        // The interactor module never ends, so PropChangeStateNext never moves the prop on, even
        // with the range at 1.
        Assert.Equal("state-default", Game.stateOf(door));
    }

    [Fact]
    public void J60_state_behaviours_act_as_their_states_are_entered_updated_and_left()
    {
        var wait = ScriptableObject.CreateInstance<WaitRandomTime>();
        wait.parameterName = "go";
        // The "go" trigger is expected after a random 0.2 to 0.3 seconds, so idle turns to walk
        // within the 15-frame wait.
        wait.timeInterval = new Vector2(0.2f, 0.3f);
        var flip = ScriptableObject.CreateInstance<FlipTransform>();
        var move = ScriptableObject.CreateInstance<MoveTransform>();
        move.parameterName = "arrived";
        var tired = ScriptableObject.CreateInstance<ChangeParameterValue>();
        // OnEnd writes the value as the walk state is left: "tired" reads 0 while walking and 2
        // once back in idle.
        tired.when = WhenTringger.OnEnd;
        tired.parameterName = "tired";
        tired.parameterType = AnimatorControllerParameterType.Int;
        tired.value = 2;
        var controller = new RuntimeAnimatorController().addParameter("go", AnimatorControllerParameterType.Trigger)
            .addParameter("arrived", AnimatorControllerParameterType.Trigger).addParameter("tired", AnimatorControllerParameterType.Int)
            .addState("rest", null).addState("idle", clip("idle", 1f, true), wait).addState("walk", clip("walk", 1f, true), flip, move, tired)
            .addTransition("idle", "walk", "go").addTransition("walk", "idle", "arrived");
        Animator walker = null;
        Game.load(l => walker = animator(l, "walker", controller));
        // The controller's first state is "rest", so the test moves the walker into "idle" itself.
        walker.Play("idle");
        Game.frames(2);
        Assert.True(info(walker).IsName("idle"));
        Assert.Equal(1f, walker.transform.localScale.x);
        Game.until(() => info(walker).IsName("walk"), 15);
        Assert.Equal(-1f, walker.transform.localScale.x);   // flipped, it walks the other way
        Assert.Equal(0, walker.GetInteger("tired"));
        Game.until(() => info(walker).IsName("idle"), 45);
        // MoveTransform is expected to have moved the walker to this x and set "arrived", which
        // sends it back to idle.
        Assert.Equal(1.3f, walker.transform.position.x, 3);
        Assert.Equal(2, walker.GetInteger("tired"));
    }

    [Fact]
    public void random_triggers_pick_one_of_theirs_and_emotions_play_their_particles_while_in_state()
    {
        // Both triggers lead from "choose" to "side", so whichever one is picked, the assertions
        // do not depend on the random choice.
        var pick = ScriptableObject.CreateInstance<SetRandomTrigger>();
        pick.triggers.AddRange(new[] { "left", "right" });
        var emote = ScriptableObject.CreateInstance<TriggerZigouigoui>();
        emote.type = TriggerZigouigoui.ZigouigouiType.glee;
        var controller = new RuntimeAnimatorController().addParameter("left", AnimatorControllerParameterType.Trigger)
            .addParameter("right", AnimatorControllerParameterType.Trigger).addParameter("back", AnimatorControllerParameterType.Trigger)
            .addState("rest", null).addState("choose", clip("choose", 1f), pick).addState("side", clip("side", 1f), emote).addState("rest", null)
            .addTransition("choose", "side", "left").addTransition("choose", "side", "right").addTransition("side", "rest", "back");
        Animator anim = null;
        ParticleSystem glee = null;
        Game.load(l =>
        {
            anim = animator(l, "face", controller);
            // The particles sit under a child named for the glee type; the emotion is expected to
            // play them while in "side" and stop them once "back" leaves it.
            glee = Game.child(Game.child(anim.gameObject, "fx_emot_glee"), "sparks").AddComponent<ParticleSystem>();
        });
        anim.Play("choose");
        Game.frames(2);
        Assert.True(info(anim).IsName("side"));
        Assert.True(glee.isPlaying);
        anim.SetTrigger("back");
        Game.frames(1);
        Assert.False(glee.isPlaying);
    }

    [Fact]
    public void sprite_sheets_step_their_frames_a_helper_swaps_the_named_sheet_and_an_animation_object_sets_its_state()
    {
        Sprite o = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero), b1 = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero), b2 = Sprite.Create(null, new Rect(0, 0, 2, 2), Vector2.zero);
        SpriteRenderer eye = null;
        AnimationHelper face = null;
        AnimationObject mouth = null;
        Game.load(l =>
        {
            face = Game.child(l, "face").AddComponent<AnimationHelper>();
            eye = Game.child(face.gameObject, "Eye-left").AddComponent<SpriteRenderer>();
            // The eye carries two sheets: "open" with one frame and "blink" with two frames of 0.1
            // seconds each.
            eye.gameObject.AddComponent<AnimationSprite>().anims = new[] { new AnimationSprite.AnimationInfo { name = "open", frames = new[] { o }, frameLength = 0.1f },
                new AnimationSprite.AnimationInfo { name = "blink", frames = new[] { b1, b2 }, frameLength = 0.1f } };
            animator(face.gameObject, "mouth", new RuntimeAnimatorController().addParameter("state", AnimatorControllerParameterType.Int).addState("rest", null).addState("default", null));
            mouth = face.transform.Find("mouth").gameObject.AddComponent<AnimationObject>();
        });
        Game.until(() => eye.sprite == o, 5);
        Game.frames(10);   // the one-frame sheet is over
        // The sheet is named by an "eye/blink" path; the eye is then expected to show b1 and then
        // b2.
        face.setSheet(new AnimationHelper.AnimationTest { lol = "eye/blink" });
        Game.until(() => eye.sprite == b1, 5);
        Game.until(() => eye.sprite == b2, 5);

        // Playing 2 is expected to write 2 to the "state" parameter and move the mouth's animator
        // to "default".
        mouth.play(2);
        Game.frames(1);
        Animator anim = mouth.GetComponent<Animator>();
        Assert.Equal(2, anim.GetInteger("state"));
        Assert.True(info(anim).IsName("default"));
    }

    static SkeletonDataAsset skeleton(params (string name, float duration)[] animations)
    {
        var data = new SkeletonData();
        // Every skeleton gets the skins "default", "red" and "blue", and one Spine animation for
        // each name and duration given.
        foreach (string skin in new[] { "default", "red", "blue" }) data.Skins.Add(new Skin(skin));
        foreach (var a in animations) data.Animations.Add(new Spine.Animation(a.name, a.duration));
        var asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        asset.skeletonData = data;
        return asset;
    }

    static SkeletonAnimation spine(params (string, float)[] animations)
    {
        // Reads door, so it must be called after door is set inside the load builder.
        var s = Game.child(door.gameObject, "spine").AddComponent<SkeletonAnimation>();
        s.skeletonDataAsset = skeleton(animations);
        return s;
    }

    [Fact]
    public void J61_a_spine_module_ends_when_its_animation_completes()
    {
        Game.load(l =>
        {
            door = Game.prop(l, "prop-door");
            GameObject s = Game.state(door, "state-default");
            var play = s.AddComponent<PropSpineAnimation>();
            play.skeletonAnimation = spine(("jump", 0.5f));
            play.animationName = "jump";
            // The preload list includes a null entry next to the real asset.
            s.AddComponent<PropPreloadSpinesAnim>().skeletonDataAssets = new[] { play.skeletonAnimation.skeletonDataAsset, null };
            s.AddComponent<PropChangeStateNext>();
            Game.state(door, "state-open").AddComponent<PropWait>().waitingTime = 10f;
        });
        // The half-second "jump" is expected to be still running after 12 frames, and to complete
        // within 8 more, which lets the chain move on.
        Game.frames(12);
        Assert.Equal("state-default", Game.stateOf(door));
        Game.until(() => door.isAtState("open"), 8);
    }

    [Fact]
    public void spine_animations_play_in_turn_and_start_over_when_relaunched()
    {
        SkeletonAnimation skel = null;
        Game.load(l =>
        {
            door = Game.prop(l, "prop-door");
            GameObject s = Game.state(door, "state-default");
            var play = s.AddComponent<PropSpineAnimations>();
            play.skeletonAnimation = skel = spine(("a", 0.2f), ("b", 0.3f));
            play.animationsName = new[] { "a", "b" };
            s.AddComponent<PropChangeStateNext>();
            Game.state(door, "state-open").AddComponent<PropWait>().waitingTime = 10f;
        });
        // Run twice: after the first run, queueing "default" again is expected to start the list
        // over from "a" rather than carry on from "b".
        for (int run = 0; run < 2; run++)
        {
            Assert.Equal("a", skel.AnimationState.GetCurrent(0).Animation.Name);
            Game.until(() => skel.AnimationState.GetCurrent(0).Animation.Name == "b", 8);
            Assert.Equal("state-default", Game.stateOf(door));
            Game.until(() => door.isAtState("open"), 11);
            door.queueState("default");
            Game.frames(1);
        }
    }

    [Fact]
    public void display_anims_lays_out_one_playing_model_per_clip_and_skin()
    {
        Animator model = null;
        DisplayAnims display = null;
        Game.load(l =>
        {
            var c = new RuntimeAnimatorController().addState("walk", clip("walk", 1f)).addState("run", clip("run", 0.5f)).addState("tpose", clip("tpose", 1f));
            model = animator(l, "model", c);
            model.gameObject.AddComponent<SkeletonAnimator>().skeletonDataAsset = skeleton();
            GameObject board = Game.child(l, "board");
            board.SetActive(false);   // as a scene loads it: its fields are set before it wakes
            display = board.AddComponent<DisplayAnims>();
            display.animator = model;
            display.ignoredAnims = new[] { "tpose" };
            display.labelColorOverTime = new Gradient();
            board.SetActive(true);
        });
        Game.frames(5);
        Transform red = display.transform.Find("red");
        // Only "red" and "blue" get a group, so the "default" skin is expected to be left out.
        Assert.Equal(new[] { "red", "blue" }, display.transform.Cast<Transform>().Select(t => t.name));
        // "tpose" is in ignoredAnims, so each group holds models for "walk" and "run" only, named
        // "anim : " plus the clip.
        Assert.Equal(new[] { "anim : walk", "anim : run" }, red.Cast<Transform>().Select(t => t.name));
        Animator run = red.Find("anim : run").GetComponent<Animator>();
        Assert.True(info(run).IsName("run") && info(run).normalizedTime > 0f);
        Assert.Equal("red", run.GetComponent<SkeletonAnimator>().skeleton.Skin.name);
        // Each model carries a TextMesh child named after its clip, with the clip name as its
        // label.
        Assert.Equal("run", red.Find("anim : run/run").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void J59_a_stopped_animation_object_holds_its_animation_until_it_plays_again()
    {
        AnimationObject mouth = null;
        Game.load(l =>
        {
            animator(l, "mouth", new RuntimeAnimatorController().addParameter("state", AnimatorControllerParameterType.Int).addState("default", clip("talk", 1f, true)));
            mouth = l.transform.Find("mouth").gameObject.AddComponent<AnimationObject>();
        });
        Animator anim = mouth.GetComponent<Animator>();
        mouth.play(1);
        Game.frames(6);
        mouth.stop();
        // Stopping is expected to freeze the looping clip: after six more frames the time is
        // unchanged, and playing again moves it on from there.
        float at = info(anim).normalizedTime;
        Game.frames(6);
        Assert.Equal(at, info(anim).normalizedTime);
        mouth.play(1);
        Game.frames(3);
        Assert.True(info(anim).normalizedTime > at);
    }
}
