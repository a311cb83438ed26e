/*
 * Tests the prop state modules one by one. Each test builds props whose states hold the module
 * under test, queues a state, runs frames and compares positions, enabled flags, parents, texture
 * offsets or logic properties. Private serialized fields are filled by reflection through set, as
 * the inspector would fill them. The prop helper gives every prop a waiting default state and
 * creates the other named states empty. Most tests add a PropChangeStateNext to move to the
 * following state, then wait for the prop to reach it.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

// [modules] J19-J22: visibility, transform, procedural animation, tiler and collision modules run through a prop's states
public class ModulesTests
{
    // a serialized field as the inspector sets it, private ones included
    static void set(object o, string field, object value)
    {
        // Searches instance members, public and private, since the modules keep many of their
        // settings in private fields.
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        System.Type t = o.GetType();
        while (t.GetField(field, all) == null) t = t.BaseType;
        t.GetField(field, all).SetValue(o, value);
    }

    static GameObject at(GameObject parent, string name, float x, float y)
    {
        // Sets the world position, not the local one, so x and y hold wherever the parent is.
        GameObject go = Game.child(parent, name);
        go.transform.position = new Vector3(x, y);
        return go;
    }

    // a prop waiting in its default state (showing its sprites if visible), with the named states after it
    static PropBase prop(GameObject level, string name, params string[] states) => prop(level, name, false, states);
    /// <summary>
    /// The default state waits 10 seconds and, when visible, first shows the prop's sprites through
    /// PropVisibility. The other states are created empty for the test to fill.
    /// </summary>
    static PropBase prop(GameObject level, string name, bool visible, params string[] states)
    {
        PropBase p = Game.prop(level, name);
        GameObject first = Game.state(p, "state-default");
        if (visible) first.AddComponent<PropVisibility>();
        first.AddComponent<PropWait>().waitingTime = 10f;
        foreach (string s in states) Game.state(p, "state-" + s);
        return p;
    }

    /// <summary>
    /// Transform.Find with a plain name looks only at direct children, so this finds states made by
    /// Game.state under the prop.
    /// </summary>
    static GameObject state(PropBase p, string name) => p.transform.Find("state-" + name).gameObject;

    /// <summary>
    /// Compares within 0.01 and prints the actual position when it fails.
    /// </summary>
    static void near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, actual + " is not at " + expected);

    /// <summary>
    /// Tilers in these tests draw through a SpriteRenderer on a child named "tile", whose material
    /// the scroll checks read.
    /// </summary>
    static SpriteRenderer tile(GameObject tiler) => Game.child(tiler, "tile").AddComponent<SpriteRenderer>();

    [Fact]
    public void J19_visibility_modules_hide_the_props_renderers_masks_colliders_and_objects()
    {
        PropBase lamp = null;
        SpriteRenderer body = null, glow = null;
        SpriteMask mask = null;
        BoxCollider2D hit = null;
        GameObject bulb = null;
        Game.load(l =>
        {
            lamp = prop(l, "prop-lamp", true, "off");
            body = Game.child(lamp.gameObject, "body").AddComponent<SpriteRenderer>();
            glow = Game.child(body.gameObject, "glow").AddComponent<SpriteRenderer>();
            mask = Game.child(lamp.gameObject, "mask").AddComponent<SpriteMask>();
            hit = Game.child(lamp.gameObject, "hit").AddComponent<BoxCollider2D>();
            bulb = Game.child(l, "bulb");
            GameObject off = state(lamp, "off");
            var renders = off.AddComponent<PropRenderToggle>();
            renders.visibility = false;
            renders.filter = new[] { glow.transform, mask.transform };
            // The mask is switched off by its own module, not by the filtered render toggle.
            off.AddComponent<PropToggleSpriteMask>().active = false;
            off.AddComponent<PropToggleComponentEnabled>().target = hit;
            var obj = off.AddComponent<PropToggleGameobjectEnabled>();
            obj.target = bulb;
            obj.targetState = PropToggleGameobjectEnabled.state.Disable;
            // Sorting order 7 is expected even on glow, which the render toggle left alone.
            off.AddComponent<PropSetLayerAndOrder>().order = 7;
            off.AddComponent<PropSpriteMaskInteraction>();
            off.AddComponent<PropWait>().waitingTime = 10f;
        });
        // Everything is on before the prop enters "off".
        Assert.True(body.enabled && mask.enabled && hit.enabled && bulb.activeSelf);
        lamp.queueState("off");
        Game.frames(10);
        Assert.False(body.enabled);
        Assert.True(glow.enabled, "a filtered child was hidden");
        Assert.False(mask.enabled);
        Assert.False(hit.enabled);
        Assert.False(bulb.activeSelf);
        Assert.Equal(7, glow.sortingOrder);
        Assert.Equal(SpriteMaskInteraction.VisibleInsideMask, body.maskInteraction);
    }

    [Fact]
    public void J20_transform_modules_move_turn_and_reparent_the_prop()
    {
        PropBase ball = null;
        GameObject spot = null, shelf = null;
        Game.load(l =>
        {
            ball = prop(l, "prop-ball", "go", "rest");
            spot = at(l, "spot", 3f, 1f);
            shelf = at(l, "shelf", 0f, 5f);
            GameObject go = state(ball, "go");
            // PropGoTo, the rotation, the reparenting and the step to "rest" all run in the one
            // "go" state.
            go.AddComponent<PropGoTo>().targetPosition = spot.transform;
            set(go.AddComponent<PropRotateLoop>(), "speed", 720f);
            set(go.AddComponent<PropChangeParent>(), "parent", shelf.transform);
            go.AddComponent<PropChangeStateNext>();
        });
        ball.queueState("go");
        Game.frames(15);
        // After 15 frames the ball is part way along the 3 units to the spot, not yet there.
        Assert.InRange(ball.transform.position.x, 0.5f, 2.5f);
        Game.until(() => ball.isAtState("rest"), 90);
        near(spot.transform.position, ball.transform.position);
        Assert.Same(shelf.transform, ball.transform.parent);
        // With 720° a second the ball turns several times, and the test expects it to end within
        // 30° of a full turn.
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(ball.transform.eulerAngles.z, 0f)) < 30f, "the turn did not end near a full turn");
    }

    [Fact]
    public void go_to_starts_again_from_the_prop_at_each_launch()
    {
        PropBase ball = null;
        GameObject spot = null;
        Game.load(l =>
        {
            ball = prop(l, "prop-ball", "go");
            spot = at(l, "spot", 3f, 0f);
            state(ball, "go").AddComponent<PropGoTo>().targetPosition = spot.transform;
        });
        ball.queueState("go");
        // Waits for the module itself to report done, rather than a state change, since "go" has
        // no next-state module here.
        Game.until(() => state(ball, "go").GetComponent<PropGoTo>().isModuleDone(), 60);
        Assert.Equal(3f, ball.transform.position.x, 3);
        // The spot moves straight up from where the ball now rests.
        spot.transform.position = new Vector3(3f, 6f, 0f);
        ball.queueState("go");
        Game.frames(4);
        // Four frames into the second launch, y is expected between 0.1 and 3: the ball is moving
        // up from (3, 0) toward (3, 6).
        Assert.InRange(ball.transform.position.y, 0.1f, 3f);
    }

    [Fact]
    public void throw_without_a_name_throws_its_own_prop_along_a_falling_curve()
    {
        PropBase bird = null, stone = null;
        GameObject hand = null;
        Game.load(l =>
        {
            // A prop that must not move, placed next to the thrower.
            bird = prop(l, "prop-bird");
            stone = prop(l, "prop-stone", "throw", "down");
            hand = at(l, "hand", -2f, 0f);
            // The throw is given no target name, and the stone, whose state holds it, is what
            // flies.
            var toss = state(stone, "throw").AddComponent<PropThrow>();
            toss.origin = hand.transform;
            toss.lifeTime = 0.5f;
            // Starts at the hand at x -2 and lasts 0.5 seconds with gravity 20, so the stone is
            // expected 3.5 to 5.5 units to the right and below y -0.5.
            toss.gravityStep = 20f;
            state(stone, "throw").AddComponent<PropChangeStateNext>();
        });
        stone.queueState("throw");
        Game.until(() => stone.isAtState("down"), 30);
        // The other prop is untouched, still at the origin.
        Assert.Equal(Vector3.zero, bird.transform.position);
        Assert.InRange(stone.transform.position.x, 1.5f, 3.5f);
        Assert.True(stone.transform.position.y < -0.5f, "the stone did not fall");
    }

    [Fact]
    public void a_prop_follows_a_line_renderer_at_its_range_progress()
    {
        PropBase bead = null;
        Game.load(l =>
        {
            bead = prop(l, "prop-bead", "slide");
            var wire = Game.child(l, "wire").AddComponent<LineRenderer>();
            wire.positionCount = 3;
            wire.SetPositions(new[] { Vector3.zero, new Vector3(2f, 0f, 0f), new Vector3(2f, 2f, 0f) });
            var follow = state(bead, "slide").AddComponent<PropFollowLineRenderer>();
            follow.target = bead.transform;
            follow.lineRenderer = wire;
            follow.range = Game.child(l, "range").AddComponent<EngineRange>();
            // The polyline (0,0) → (2,0) → (2,2) is 4 units long. Progress 0.75 is 3 units along
            // it, 1 up the second segment, which is (2, 1).
            follow.range.startAt = 0.75f;
        });
        bead.queueState("slide");
        Game.frames(2);
        near(new Vector3(2f, 1f), bead.transform.position);
    }

    [Fact]
    public void J21_procedural_anim_steps_its_target_there_and_back_while_its_border_tiler_scrolls()
    {
        PropBase jaw = null, tooth = null;
        SpriteRenderer rim = null;
        Game.load(l =>
        {
            tooth = prop(l, "prop-tooth");
            jaw = prop(l, "prop-jaw", "chew", "rest");
            GameObject border = Game.child(l, "border");
            rim = tile(border);
            var anim = state(jaw, "chew").AddComponent<PropProcAnimAB>();
            anim.targets.Add(tooth);
            // The tooth moves between A at the origin and B at x 2.
            anim.positions = new[] { Vector3.zero, new Vector3(2f, 0f, 0f) };
            set(anim, "animSpeed", 2f * Mathf.PI);
            set(anim, "tilerBorder", border.AddComponent<TilerBorder>());
            state(jaw, "chew").AddComponent<PropChangeStateNext>();
        });
        jaw.queueState("chew");
        Game.frames(16);
        // Sixteen frames in, the tooth is near B, at x 1.8 to 2.
        Assert.InRange(tooth.transform.position.x, 1.8f, 2f);
        // While the tooth moves, the border tiler's texture offset has scrolled to between 0.1 and
        // 0.2.
        Assert.InRange(rim.material.mainTextureOffset.x, 0.1f, 0.2f);
        Game.until(() => jaw.isAtState("rest"), 40);
        Assert.Equal(Vector3.zero, tooth.transform.position);
        float back = rim.material.mainTextureOffset.x;
        // Once the anim is back at rest, the offset is expected within 0.05 of 0 or of 1, back
        // where it started.
        Assert.True(Mathf.Min(back, 1f - back) < 0.05f, "the border did not scroll back: " + back);
        Game.frames(5);
        // After rest the offset no longer changes.
        Assert.Equal(back, rim.material.mainTextureOffset.x);
    }

    [Fact]
    public void a_shot_stretches_its_distance_tiler_to_the_raycast_hit_and_hides_it_when_stopped()
    {
        PropBase gun = null;
        SpriteRenderer beam = null, flash = null, impact = null;
        GameObject target = null;
        Game.load(l =>
        {
            gun = prop(l, "prop-gun", "fire");
            // The wall is 1 unit wide centred at x 5, so the face the shot hits is at x 4.5.
            at(l, "wall", 5f, 0f).AddComponent<BoxCollider2D>().size = new Vector2(1f, 4f);
            GameObject trigger = Game.child(gun.gameObject, "trigger");
            // The trigger and target are on layer 8, outside the Default mask given to the shot,
            // so the raycast passes them and hits the wall.
            trigger.layer = 8;
            flash = Game.child(gun.gameObject, "flash").AddComponent<SpriteRenderer>();
            target = Game.child(gun.gameObject, "target");
            target.layer = 8;
            impact = target.AddComponent<SpriteRenderer>();
            target.AddComponent<BoxCollider2D>();
            var beamTiler = Game.child(gun.gameObject, "beam").AddComponent<TilerDistance>();
            beam = tile(beamTiler.gameObject);
            var shoot = state(gun, "fire").AddComponent<PropShoot>();
            shoot.layer = LayerMask.GetMask("Default");
            set(shoot, "interactor", trigger.AddComponent<InteractorBase>());
            trigger.AddComponent<BoxCollider2D>();
            set(shoot, "sprite_Origin", flash);
            set(shoot, "sprite_End", impact);
            set(shoot, "cannon_Origin", at(gun.gameObject, "breech", 0f, 0f).transform);
            set(shoot, "cannon_End", at(gun.gameObject, "muzzle", 1f, 0f).transform);
            set(shoot, "tilerDistance", beamTiler);
            set(shoot, "alwaysActive", true);
        });
        // Beam and impact are hidden before firing.
        Assert.False(beam.enabled || impact.enabled);
        gun.queueState("fire");
        Game.frames(3);
        Assert.True(beam.enabled && impact.enabled && flash.enabled);
        // The beam spans 4.5 - 1 = 3.5 units and is centred at (1 + 4.5) / 2 = 2.75.
        Assert.Equal(3.5f, beam.size.x, 3);
        Assert.Equal(2.75f, beam.transform.position.x, 3);
        near(new Vector3(4.5f, 0f), target.transform.position);
        // The impact sits on the wall face, its up axis pointing left, back toward the gun.
        near(Vector3.left, target.transform.up);
        // Leaving the fire state hides the beam, the impact and the flash again.
        gun.queueState("default");
        Game.frames(2);
        Assert.False(beam.enabled || impact.enabled || flash.enabled);
    }

    [Fact]
    public void a_sprite_treadmill_lays_its_sprites_edge_to_edge_and_slides_them_with_its_range()
    {
        PropBase belt = null;
        Transform track = null;
        Game.load(l =>
        {
            belt = prop(l, "prop-belt", "roll");
            track = at(l, "track", 10f, 3f).transform;   // its root placed apart from the module
            var mill = state(belt, "roll").AddComponent<PropSpriteTreadmill>();
            // Sprite.Create defaults to 100 pixels per unit, so this 100-pixel sprite is 1 unit
            // wide, which gives the 1-unit spacing checked below.
            mill.sprites = new[] { Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f)) };
            mill.root = track;
            mill.size = new Vector2(4f, 1f);
            // Scale is 1 at every distance, so tiles keep their width.
            mill.scaleByDistance = AnimationCurve.Constant(0f, 20f, 1f);
            mill.rangeTarget = Game.child(l, "range").AddComponent<EngineRange>();
            mill.rangeTarget.startAt = 0.5f;
        });
        belt.queueState("roll");
        Game.frames(2);
        SpriteRenderer[] tiles = track.GetComponentsInChildren<SpriteRenderer>(true);
        float[] xs = tiles.Select(t => t.transform.position.x).OrderBy(x => x).ToArray();
        // Nine tiles, edge to edge from x 6.5 to 14.5, all at the root's y of 3. Six of them are
        // enabled.
        Assert.Equal(9, xs.Length);
        Assert.Equal(6.5f, xs[0], 3);
        for (int i = 1; i < xs.Length; i++) Assert.Equal(1f, xs[i] - xs[i - 1], 3);
        Assert.All(tiles, t => Assert.Equal(3f, t.transform.position.y, 3));
        Assert.Equal(6, tiles.Count(t => t.enabled));
    }

    [Fact]
    public void J22_collision_ends_the_chain_and_the_event_collision_tells_the_machine_logic_above()
    {
        PropBase ball = null;
        MachineLogic logic = null;
        Game.load(l =>
        {
            GameObject machine = Game.child(l, "machine");
            logic = machine.AddComponent<MachineLogic>();
            // The hole keeps the default 1x1 box at x 4, spanning 3.5 to 4.5.
            var hole = at(machine, "hole", 4f, 0f).AddComponent<BoxCollider2D>();
            ball = Game.prop(l, "prop-ball");
            var ballCollider = Game.child(ball.gameObject, "body").AddComponent<BoxCollider2D>();
            GameObject rolling = Game.state(ball, "state-default");
            var collision = rolling.AddComponent<PropCollision>();
            set(collision, "logicColliders", new Collider2D[] { hole });
            set(collision, "propColliders", new Collider2D[] { ballCollider });
            // When the listed colliders meet, the chain moves from default to state-event-in.
            rolling.AddComponent<PropChangeStateNext>();
            Game.state(ball, "state-event-in").AddComponent<PropWait>().waitingTime = 10f;
            // The event collision checks the same pair and, on contact, gives the machine logic
            // above the hole the property "in".
            var sender = Game.child(ball.gameObject, "sender").AddComponent<PropEventCollision>();
            sender.eventName = "in";
            set(sender, "logicColliders", new Collider2D[] { hole });
            set(sender, "propColliders", new Collider2D[] { ballCollider });
        });
        // At the origin the ball's box spans -0.5 to 0.5, clear of the hole, so it stays in
        // default.
        Game.frames(5);
        Assert.Equal("state-default", Game.stateOf(ball));
        // At x 3.5 the ball spans 3 to 4 and overlaps the hole by 0.5.
        ball.transform.position = new Vector3(3.5f, 0f, 0f);
        Game.until(() => ball.isAtState("event-in"), 10);
        Game.until(() => logic.hasProperty("in"), 5);
    }

    [Fact]
    public void distance_property_and_method_modules_hold_the_chain_until_met()
    {
        PropBase cat = null;
        GameObject mouse = null;
        BoxCollider2D tail = null;
        int called = 0;
        Game.load(l =>
        {
            cat = prop(l, "prop-cat", "hunt", "eat");
            // The mouse starts at x 6, beyond the 2-unit distance.
            mouse = at(l, "mouse", 6f, 0f);
            at(cat.gameObject, "begin", 0f, 0f);
            at(cat.gameObject, "middle", 3f, 0f);
            // Points at x 0, 3 and 4 under the cat, which the collider adjuster places the tail
            // collider between.
            at(cat.gameObject, "end", 4f, 0f);
            tail = Game.child(cat.gameObject, "tail").AddComponent<BoxCollider2D>();
            GameObject hunt = state(cat, "hunt");
            var near = hunt.AddComponent<PropTransformDistance>();
            near.target = mouse.transform;
            near.distance = 2f;
            var moved = hunt.AddComponent<PropCheckPropertyChange>();
            moved.componentTarget = mouse.transform;
            moved.propertyName = "position";
            var adjust = hunt.AddComponent<PropAdjustColliderBetween>();
            adjust._colliderName = "tail";
            adjust.beginPointName = "begin";
            adjust.centerPointName = "middle";
            adjust.endPointName = "end";
            var call = hunt.AddComponent<PropCallMethod>();
            call.method = new UnityEvent();
            // Counts the calls, so the test can check the method ran exactly once.
            call.method.AddListener(() => called++);
            hunt.AddComponent<PropChangeStateNext>();
        });
        cat.queueState("hunt");
        Game.frames(5);
        // At 1.5 the mouse is within 2 units, yet the cat is expected to stay in hunt with no call
        // made.
        mouse.transform.position = new Vector3(1.5f, 0f, 0f);
        Game.frames(5);
        Assert.Equal("state-hunt", Game.stateOf(cat));
        Assert.Equal(0, called);
        // A further move lets all the modules pass: the cat eats, the method runs once and the
        // tail's offset becomes 0.5.
        mouse.transform.position = new Vector3(1f, 1f, 0f);
        Game.until(() => cat.isAtState("eat"), 10);
        Assert.Equal(1, called);
        Assert.Equal(0.5f, tail.offset.x, 3);
    }

    [Fact]
    public void targets_added_to_or_removed_from_a_running_procedural_anim_keep_one_animation_each()
    {
        PropBase jaw = null, tooth = null, milkTooth = null, crown = null, feeder = null, puller = null;
        Game.load(l =>
        {
            tooth = prop(l, "prop-tooth");
            milkTooth = prop(l, "prop-milk-tooth");
            crown = prop(l, "prop-crown");
            // The crown starts at x 7, away from both anim positions, so any move it made would
            // show.
            crown.transform.position = new Vector3(7f, 0f, 0f);
            jaw = prop(l, "prop-jaw", "chew", "rest");
            GameObject border = Game.child(l, "border");
            tile(border);
            var anim = state(jaw, "chew").AddComponent<PropProcAnimAB>();
            anim.targets.Add(tooth);
            anim.targets.Add(crown);
            anim.positions = new[] { Vector3.zero, new Vector3(2f, 0f, 0f) };
            set(anim, "animSpeed", 2f * Mathf.PI);
            set(anim, "tilerBorder", border.AddComponent<TilerBorder>());
            state(jaw, "chew").AddComponent<PropChangeStateNext>();
            puller = prop(l, "prop-puller", "pull", "done");
            var pull = state(puller, "pull").AddComponent<PropModifyTarget>();
            pull.target = crown;
            pull.module = anim;
            // Removes the crown from the anim's targets before the anim has ever run.
            pull.add = false;
            state(puller, "pull").AddComponent<PropChangeStateNext>();
            feeder = prop(l, "prop-feeder", "feed");
            var feed = state(feeder, "feed").AddComponent<PropModifyTarget>();
            feed.target = milkTooth;
            feed.module = anim;
        });
        // a target removed before the anim ever ran
        puller.queueState("pull");
        Game.until(() => puller.isAtState("done"), 5);
        // a target added while the first one is on its way: both start again, together
        jaw.queueState("chew");
        // Four frames in, the tooth is on its way when the feeder adds the milk tooth.
        Game.frames(4);
        feeder.queueState("feed");
        Game.frames(2);
        for (int i = 0; i < 40 && !jaw.isAtState("rest"); i++)
        {
            // From then on the milk tooth sits at the tooth's x on every frame until rest, so both
            // are moved by one shared animation.
            Assert.Equal(tooth.transform.position.x, milkTooth.transform.position.x, 3);
            Game.frames(1);
        }
        Assert.True(jaw.isAtState("rest"));
        Assert.Equal(Vector3.zero, tooth.transform.position);
        Assert.Equal(Vector3.zero, milkTooth.transform.position);
        // The removed crown is never moved.
        Assert.Equal(new Vector3(7f, 0f, 0f), crown.transform.position);
    }
}
