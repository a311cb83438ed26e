/*
 * Builds small levels through the Game helpers, runs them frame by frame and checks what the
 * visual components produce: particle counts and positions, pooled sprites under a container, line
 * renderer points, prop states and generated meshes. Each test passes a build callback to load,
 * which fills the closure variables declared before it, so those variables are only read after
 * load returns. The path, transformFlow and thread helpers create the point or anchor children the
 * flows and threads read. Frame counts follow the test comments, where 30 frames make one second,
 * except in the last test, which sets 60 frames a second and restores the old rate in a finally
 * block.
 */
using System.Linq;
using HomoMachina;
using UnityEngine;
using Xunit;

// [visuals] J62-J64: Catmull-Rom paths and flows, particle modules, procedural visuals
public class VisualsTests
{
    // a path object under parent with its points as children (local positions)
    static GameObject path(GameObject parent, string name, params Vector3[] points)
    {
        // Points are named p0, p1 and so on in order and set in local space, so moving the path
        // object moves every point with it, as the transform flow test checks around x = 2.
        GameObject go = Game.child(parent, name);
        for (int i = 0; i < points.Length; i++) Game.child(go, "p" + i).transform.localPosition = points[i];
        return go;
    }

    // a level built by the given code, loaded without an error
    static void load(System.Action<GameObject> build)
    {
        Game.load(build);
        // Only the prefixes "Exception" and "Error" fail the load; other log lines pass.
        Assert.DoesNotContain(Game.logs, m => m.StartsWith("Exception") || m.StartsWith("Error"));
    }

    /// <summary>
    /// Reaches public and non-public instance fields; a misspelt field name makes GetField return
    /// null and the call throw.
    /// </summary>
    static void set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);

    static ParticleSystem.Particle[] particles(ParticleSystem ps)
    {
        // Sized to the current count so GetParticles fills the whole array and no empty slots
        // enter the Max and All checks below.
        var all = new ParticleSystem.Particle[ps.particleCount];
        ps.GetParticles(all);
        return all;
    }

    [Fact]
    public void J62_flow_particles_follow_the_path_and_the_emission_modules_stop_and_restart_it()
    {
        // Null until the build callback runs inside load.
        PropBase prop = null;
        ParticleSystem ps = null;
        load(l =>
        {
            prop = Game.prop(l, "prop-flow");
            GameObject flow = path(prop.gameObject, "flow", Vector3.zero, new Vector3(5, 0, 0), new Vector3(10, 0, 0));
            flow.AddComponent<ParticleSystemFlow>();
            ps = flow.GetComponent<ParticleSystem>();
            Game.state(prop, "state-default").AddComponent<PropWait>().waitingTime = 10f;
            var stop = Game.state(prop, "state-stop").AddComponent<PropParticleFlowEmissionSet>();
            stop.target = flow.transform; stop.action = ParticleSystemFlow.eFlowSetup.Stop;
            Game.state(prop, "state-start").AddComponent<PropParticleFlowEmissionSet>().target = flow.transform;
        });
        // Baseline taken right after load, so the checks below measure only what 30 frames add.
        int count = ps.particleCount;
        float front = particles(ps).Max(p => p.position.x);
        Game.frames(30);
        // The path is 10 long at 5 units a second, so no particle dies in the first second and the
        // count grows by the full emission.
        Assert.InRange(ps.particleCount - count, 24, 26); // 25 a second
        Assert.InRange(particles(ps).Max(p => p.position.x) - front, 4.5f, 6f); // 5 units a second along the path
        Assert.All(particles(ps), p => Assert.True(p.position.x >= 0f && p.position.x <= 10f && Mathf.Abs(p.position.y) <= 1.01f, "off the path: " + p.position));
        // At 3 seconds the front has reached the end, and the count levels off at 25 a second
        // times 2 seconds of life, about 50.
        Game.frames(60);
        Assert.InRange(particles(ps).Max(p => p.position.x), 9f, 10f);
        Assert.InRange(ps.particleCount, 45, 55); // particles die at the end of the path

        // Stop clears the live particles within 2 frames instead of letting them run to the end of
        // the path.
        prop.queueState("stop");
        Game.frames(2);
        Assert.Equal(0, ps.particleCount);
        // Still empty after 10 more frames, so Stop also halts emission.
        Game.frames(10);
        Assert.Equal(0, ps.particleCount);
        prop.queueState("start");
        Game.frames(15);
        Assert.InRange(ps.particleCount, 5, 15);
    }

    [Fact]
    public void J62_transform_flow_moves_sprites_along_the_path_until_its_module_disables_it()
    {
        PropBase prop = null;
        Transform container = null;
        load(l =>
        {
            prop = Game.prop(l, "prop-flow");
            GameObject go = path(prop.gameObject, "flow", Vector3.zero, new Vector3(0, 5, 0), new Vector3(0, 10, 0));
            go.transform.position = new Vector3(2, 0, 0);
            go.AddComponent<PathCatmullRom>().updatePath(); // the path length as the editor saved it
            var flow = go.AddComponent<TransformSystemFlow>();
            flow.container = container = Game.child(l, "container").transform;
            // Zero variance gives every sprite the same speed, so all of them cross the path in 10
            // / 5 = 2 seconds.
            flow.startSpeed = 5f; flow.speedVariance = 0f; flow.size = 0f;
            flow.ParticleColor = new Gradient();
            flow.ParticleColor.SetKeys(new[] { new GradientColorKey { color = Color.red }, new GradientColorKey { color = Color.blue, time = 1f } },
                new[] { new GradientAlphaKey { alpha = 1f }, new GradientAlphaKey { alpha = 0f, time = 1f } });
            Game.state(prop, "state-default").AddComponent<PropWait>().waitingTime = 10f;
            var off = Game.state(prop, "state-off").AddComponent<PropTransformFlowEmissionSet>();
            off.target = go.transform; off.action = TransformSystemFlow.eFlowSetup.Disable;
        });
        Game.frames(45);
        // Inactive children are skipped, so only sprites still on the path count.
        Transform[] alive = container.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
        Assert.InRange(alive.Length, 20, 50);
        Assert.All(alive, t => Assert.True(Mathf.Abs(t.position.x - 2f) <= 1.01f && t.position.y >= 0f && t.position.y <= 10f, "off the path: " + t.position));
        // The path runs along +y, so a sprite whose right axis follows it has its up axis pointing
        // along -x.
        Assert.All(alive, t => Assert.True(t.up.x < -0.99f, "not turned along the path")); // right axis along the path (up)
        Color[] colors = alive.Select(t => t.GetComponent<SpriteRenderer>().color).ToArray(); // red to blue (and opaque to clear) at a random time
        Assert.All(colors, c => Assert.True(c.g == 0f && Mathf.Abs(c.r + c.b - 1f) < 0.001f && Mathf.Abs(c.a - c.r) < 0.001f, "not on the gradient: " + c));
        // At least one colour lies mid-gradient, so sprites are not all given the gradient's ends.
        Assert.Contains(colors, c => c.r > 0.2f && c.r < 0.8f);
        prop.queueState("off");
        Game.frames(75); // 2 seconds to cross the path
        // After 2.5 seconds every sprite emitted before Disable has ended and no new one is
        // active.
        Assert.DoesNotContain(container.Cast<Transform>(), t => t.gameObject.activeSelf);
    }

    [Fact]
    public void J62_line_renderer_draws_a_moving_path_and_coloration_tints_the_flow_by_range()
    {
        GameObject go = null;
        ParticleSystem ps = null;
        load(l =>
        {
            go = path(l, "line", Vector3.zero, new Vector3(5, 0, 0), new Vector3(10, 0, 0));
            go.transform.position = new Vector3(0, 2, 0);
            // Not static, so the path is recomputed when its points move after load.
            go.AddComponent<PathCatmullRom>().isStatic = false;
            go.AddComponent<LineRendererCatmullRomController>();
            go.AddComponent<ParticleSystemFlow>();
            ps = go.GetComponent<ParticleSystem>();
            var coloration = go.AddComponent<ParticleSystemColoration>();
            coloration.targetRange = Game.child(l, "range").AddComponent<EngineRange>();
            coloration.targetRange.startAt = 1f;
            coloration.couples = new[] { new ParticleSystemColoration.ParticleSystemColorationCouple { comparaison = MathTools.eComparisonType.Greater, range = 0.5f, color = Color.red } };
        });
        // Moved after load: the middle point sits at world (5, 5, 0) because the object is raised
        // by 2.
        go.transform.GetChild(1).localPosition = new Vector3(5, 3, 0);
        Game.frames(30);
        LineRenderer line = go.GetComponent<LineRenderer>();
        Assert.Equal(27, line.positionCount); // 3 points, 8 steps between
        // Positions come out in world space, offset by the object's position.
        Assert.Equal(new Vector3(0, 2, 0), line.GetPosition(0));
        Assert.True(Vector3.Distance(new Vector3(10, 2, 0), line.GetPosition(26)) < 0.01f);
        // Index 13 is the middle of the 27 points, near the moved point at y = 5.
        Assert.True(line.GetPosition(13).y > 4.5f, "the line does not follow the moved point: " + line.GetPosition(13));
        // The range starts at 1, above the couple's 0.5 under Greater, so red is expected among
        // the particle start colours.
        Assert.Contains(particles(ps), p => ((Color)p.startColor).g < 0.1f && ((Color)p.startColor).r > 0.9f);
    }

    [Fact]
    public void J63_particle_modules_set_emission_and_play_state_and_fun_plays_its_prefab()
    {
        PropBase prop = null;
        ParticleSystem fx = null, spark = null;
        load(l =>
        {
            prop = Game.prop(l, "prop-fx");
            fx = Game.child(prop.gameObject, "fx").AddComponent<ParticleSystem>();
            spark = Game.child(fx.gameObject, "spark").AddComponent<ParticleSystem>();
            Game.state(prop, "state-default").AddComponent<PropWait>().waitingTime = 10f;
            Game.state(prop, "state-on").AddComponent<PropParticleSystemEmissionSet>().targetName = "fx";
            var off = Game.state(prop, "state-off").AddComponent<PropParticleSystemEmissionSet>();
            off.targetName = "fx"; off.enableEmission = false;
            var pause = Game.state(prop, "state-pause").AddComponent<PropParticleSystemSetup>();
            pause.targetName = "fx"; pause.particleSystemSetup = PropParticleSystemSetup.eParticleSystemSetup.Pause;
            Game.state(prop, "state-fun").AddComponent<PropAddFun>();
        });
        var emission = fx.emission;
        // Emission is switched off before "on", so the module has to re-enable it and not merely
        // play.
        emission.enabled = false;
        prop.queueState("on");
        Game.frames(2);
        // The child spark system follows every setting given to fx.
        Assert.True(fx.isPlaying && spark.isPlaying && fx.emission.enabled && spark.emission.enabled);
        prop.queueState("pause");
        Game.frames(2);
        Assert.True(fx.isPaused && spark.isPaused);
        prop.queueState("off");
        Game.frames(2);
        Assert.False(fx.isPlaying || spark.isPlaying || fx.emission.enabled || spark.emission.enabled);

        // The prefab clone exists under state-fun right after load but does not play until that
        // state is entered.
        ParticleSystem fun = prop.transform.Find("state-fun/fun(Clone)").GetComponent<ParticleSystem>();
        Assert.False(fun.isPlaying);
        prop.queueState("fun");
        Game.frames(2);
        Assert.True(fun.isPlaying);
    }

    [Fact]
    public void J63_a_release_cycles_the_flow_rate_of_the_particle_swap_scene()
    {
        ParticleSystemFlow flow = null;
        load(l =>
        {
            flow = path(l, "flow", Vector3.zero, Vector3.right).AddComponent<ParticleSystemFlow>();
            Game.child(l, "swap").AddComponent<TestSceneParticleSwap>();
        });
        var rates = new System.Collections.Generic.List<float>();
        for (int i = 0; i < 3; i++)
        {
            // Each pass holds one touch for a frame and releases it; each release steps the flow
            // through 10, 100 and 200.
            Host.touchBegin(0, new Vector2(500, 500));
            Game.frames(1);
            Host.touchEnd(0);
            Game.frames(2);
            rates.Add(flow.getEmissionRate());
        }
        Assert.Equal(new[] { 10f, 100f, 200f }, rates);
    }

    [Fact]
    public void J64_thread_settles_between_its_anchors_and_palinopsia_rotates_its_textures()
    {
        PhysicalThread thread = null;
        Transform a = null, b = null;
        PropBase eye = null;
        Renderer[] renderers = null;
        Camera cam = null;
        load(l =>
        {
            a = Game.child(l, "a").transform;
            b = Game.child(l, "b").transform;
            b.position = new Vector3(4, 0, 0);
            thread = Game.child(l, "thread").AddComponent<PhysicalThread>();
            thread.anchorsPoint = new[] { a, b };
            // One segment of 5 over anchors 4 apart leaves slack, so the thread sags; 4 steps give
            // 6 points.
            thread.stepPerSegments = new[] { 4 };
            thread.segmentsLength = new[] { 5f };

            eye = Game.prop(l, "prop-eye");
            Game.state(eye, "state-default").AddComponent<PropWait>().waitingTime = 10f;
            var palinopsia = Game.state(eye, "state-see").AddComponent<PropEyePalinopsia>();
            palinopsia.cameraRenderTexture = cam = Game.child(l, "eye-camera").AddComponent<Camera>();
            palinopsia.renderers = renderers = Enumerable.Range(0, 3).Select(i => (Renderer)Game.child(l, "r" + i).AddComponent<SpriteRenderer>()).ToArray();
            palinopsia.timeStep = 0.5f;
            palinopsia.refreshAtLaunch = true;
            // Named materials let the render textures be told apart below.
            for (int i = 0; i < 3; i++) renderers[i].material.name = "m" + i;
        });
        LineRenderer line = thread.GetComponent<LineRenderer>();
        // 400 frames give the thread time to settle before its shape is read.
        Game.frames(400);
        Vector3[] rest = new Vector3[6];
        Assert.Equal(6, line.GetPositions(rest));
        Assert.Equal(Vector3.zero, rest[0]);
        Assert.Equal(new Vector3(4, 0, 0), rest[5]);
        Assert.True(rest[3].y < -1f, "the thread does not hang: " + rest[3]);
        Assert.All(Enumerable.Range(0, 5), i => Assert.InRange(Vector3.Distance(rest[i], rest[i + 1]), 0.95f, 1.05f)); // 5 over 4 steps, 5 links
        Game.frames(30);
        // Exact equality after 30 more frames: a settled thread stops moving.
        Assert.Equal(rest, Enumerable.Range(0, 6).Select(line.GetPosition).ToArray()); // asleep
        b.position = new Vector3(3, 1, 0);
        Game.frames(1);
        // Moving an anchor shows in the end point on the very next frame.
        Assert.Equal(new Vector3(3, 1, 0), line.GetPosition(5));

        eye.queueState("see");
        Game.frames(2);
        string[] names() => renderers.Select(r => r.material.mainTexture.name).ToArray();
        // Textures are named "rt-" plus the material name; entering the state shifts them so
        // renderer 0 gets m2, and that renderer's texture is the camera's target.
        Assert.Equal(new[] { "rt-m2", "rt-m0", "rt-m1" }, names());
        Assert.Same(renderers[0].material.mainTexture, cam.targetTexture);
        // About half a second, the 0.5 time step, shifts each texture one renderer on: m2, m0, m1
        // becomes m1, m2, m0.
        Game.frames(16);
        Assert.Equal(new[] { "rt-m1", "rt-m2", "rt-m0" }, names());
        Assert.Same(renderers[0].material.mainTexture, cam.targetTexture);
    }

    [Fact]
    public void J64_material_scrolls_and_a_delayed_start_enables_its_behaviour()
    {
        SpriteUpdateMaterial scroll = null;
        ParticleSystemFlow flow = null;
        load(l =>
        {
            scroll = Game.child(l, "water").AddComponent<SpriteUpdateMaterial>();
            // The renderer is added after the script, and the material is read only after load.
            scroll.gameObject.AddComponent<SpriteRenderer>();
            flow = path(l, "flow", Vector3.zero, Vector3.right).AddComponent<ParticleSystemFlow>();
            // Disabled at build; only DelayedStart can turn it on.
            flow.enabled = false;
            Game.child(l, "delay").AddComponent<DelayedStart>().behaviour = flow;
        });
        Material water = scroll.GetComponent<Renderer>().material;
        float before = water.mainTextureOffset.x;
        Game.frames(30);
        Assert.InRange(water.mainTextureOffset.x - before, 0.14f, 0.16f); // 0.5 * 0.3 a second
        Assert.True(flow.enabled, "not started within a second");
        Assert.True(flow.GetComponent<ParticleSystem>().particleCount > 0);
    }

    [Fact]
    public void J64_brushing_needs_strokes_lifted_between_them()
    {
        PropBase prop = null;
        Transform food = null;
        load(l =>
        {
            food = Game.child(l, "food").transform;
            prop = Game.prop(l, "prop-teeth");
            GameObject s = Game.state(prop, "state-default");
            var brush = s.AddComponent<PropBrush>();
            set(brush, "targetAliment", food);
            set(brush, "pointB", new Vector2(4, 0));
            set(brush, "dist_max", 1f);
            set(brush, "iterations_wanted", 2);
            s.AddComponent<PropChangeStateNext>();
            Game.state(prop, "state-clean").AddComponent<PropWait>().waitingTime = 10f;
        });
        // One stroke is 9 positions, one per frame, moving the food along x from one end of the
        // teeth to the other.
        void stroke(float from, float to) { for (int i = 0; i <= 8; i++) { food.position = new Vector3(Mathf.Lerp(from, to, i / 8f), 0, 0); Game.frames(1); } }
        stroke(0, 4); stroke(4, 0); stroke(0, 4); // back and forth on the teeth undoes
        // Three strokes without a lift leave the prop in its first state.
        Assert.Equal("state-default", Game.stateOf(prop));
        // Raised 3 units, beyond the 1 unit allowed, which counts as lifting the brush.
        food.position = new Vector3(0, 3, 0); // lifted
        Game.frames(1);
        stroke(0, 4);
        // The extra frames let PropChangeStateNext carry the prop into state-clean.
        Game.frames(2);
        Assert.Equal("state-clean", Game.stateOf(prop));
    }

    [Fact]
    public void J64_procedural_meshes_weld_their_shared_vertices()
    {
        Mesh circle = null, plane = null;
        ProceduralMesh.generateCircle(ref circle, 2f, 8, Vector3.zero);
        // Radius 2 with 8 segments: 8 triangles of 3 indices make 24, and the bounds are 4 by 4.
        Assert.Equal(9, circle.vertexCount); // the centre and 8 rim points, the closing point welded
        Assert.Equal(24, circle.triangles.Length);
        Assert.Equal(new Vector3(4, 4, 0), circle.bounds.size);
        ProceduralMesh.generatePlane(ref plane, new Vector2(2, 1), new Vector3(1, 0, 0));
        Assert.Equal(4, plane.vertexCount);
        // The plane's bounds are centred on the offset it was given.
        Assert.Equal(new Vector3(1, 0, 0), plane.bounds.center);
    }

    // a transform flow going up its path from (x, 0) to (x, 10) at 5 units a second, its sprites in container
    static TransformSystemFlow transformFlow(GameObject parent, float x, Transform container)
    {
        GameObject go = path(parent, "flow", Vector3.zero, new Vector3(0, 5, 0), new Vector3(0, 10, 0));
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<PathCatmullRom>().updatePath();
        var flow = go.AddComponent<TransformSystemFlow>();
        (flow.container, flow.startSpeed, flow.speedVariance, flow.ParticleColor) = (container, 5f, 0f, new Gradient());
        return flow;
    }

    /// <summary>
    /// Floors each active sprite's height, giving whole units 0 to 9 along a path that runs up y.
    /// </summary>
    static int[] alive(Transform sprites) => sprites.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => Mathf.FloorToInt(t.position.y)).ToArray();

    [Fact]
    public void J62_flows_delayed_once_emit_again_when_switched_off_and_on_and_a_prewarmed_flow_starts_spread()
    {
        PropBase prop = null;
        Transform sprites = null, warm = null;
        ParticleSystem ps = null;
        load(l =>
        {
            prop = Game.prop(l, "prop-flows");
            Game.state(prop, "state-default").AddComponent<PropWait>().waitingTime = 10f;
            GameObject flows = Game.child(prop.gameObject, "flows");
            transformFlow(flows, 0f, sprites = Game.child(l, "sprites").transform).startDelay = 0.5f;
            ps = path(flows, "particles", Vector3.zero, new Vector3(10, 0, 0)).AddComponent<ParticleSystemFlow>().GetComponent<ParticleSystem>();
            var main = ps.main;
            // Both flows start half a second late, so the first checks come after the delay.
            main.startDelay = 0.5f;
            foreach (bool on in new[] { false, true })
            {
                GameObject s = Game.state(prop, on ? "state-on" : "state-off");
                var toggle = s.AddComponent<PropToggleGameobjectEnabled>();
                (toggle.target, toggle.targetState) = (flows, on ? PropToggleGameobjectEnabled.state.Enable : PropToggleGameobjectEnabled.state.Disable);
                s.AddComponent<PropWait>().waitingTime = 10f;
            }
            // Placed at x = 5 under the level, outside the toggled flows object.
            transformFlow(l, 5f, warm = Game.child(l, "warm").transform).prewarm = true;
        });
        int[] y = alive(warm);
        // Read straight after load, before any frame, so these sprites come from prewarm alone.
        Assert.True(y.Length >= 45, "prewarmed sprites alive: " + y.Length); // 2 seconds on the path at 25 a second
        // Every whole unit from 0 to 9 holds a sprite, so prewarm spreads them along the path.
        Assert.All(Enumerable.Range(0, 10), i => Assert.Contains(i, y)); // along the whole path

        Game.frames(30);
        Assert.True(alive(sprites).Length > 0 && ps.particleCount > 0, "not emitting after the delay");
        prop.queueState("off");
        Game.frames(5);
        prop.queueState("on");
        // At 3 seconds, longer than a sprite's 2 seconds of life, anything still alive was emitted
        // after the switch back on.
        Game.frames(90); // longer than a sprite's 2 seconds on the path
        Assert.True(alive(sprites).Length > 0, "the transform flow stopped");
        Assert.True(ps.particleCount > 0, "the particle flow stopped");
    }

    // a thread hung between anchors at the given points
    static PhysicalThread thread(GameObject parent, int[] steps, float[] lengths, params Vector3[] anchors)
    {
        var t = Game.child(parent, "thread").AddComponent<PhysicalThread>();
        // Each anchor is a new child at the given world position, in argument order.
        t.anchorsPoint = anchors.Select(a => { Transform tr = Game.child(parent, "anchor").transform; tr.position = a; return tr; }).ToArray();
        (t.stepPerSegments, t.segmentsLength) = (steps, lengths);
        return t;
    }

    static Vector3[] positions(PhysicalThread t)
    {
        LineRenderer line = t.GetComponent<LineRenderer>();
        return Enumerable.Range(0, line.positionCount).Select(line.GetPosition).ToArray();
    }

    [Fact]
    public void J64_threads_hang_at_60_frames_a_second_and_keep_each_segment_length()
    {
        PhysicalThread one = null, two = null;
        // Boot runs before the rate is saved, so the finally block restores the game's own rate
        // even when a check fails.
        Game.boot(); // the game sets its own rate at boot
        int rate = Application.targetFrameRate;
        Application.targetFrameRate = 60;
        try
        {
            load(l =>
            {
                one = thread(l, new[] { 4 }, new[] { 5f }, Vector3.zero, new Vector3(4, 0, 0));
                // The first segment's 0 steps over anchors 4 apart with length 4 makes a straight
                // link; the second hangs 6 over a gap of 4.
                two = thread(l, new[] { 0, 3 }, new[] { 4f, 6f }, new Vector3(0, 5, 0), new Vector3(4, 5, 0), new Vector3(8, 5, 0));
            });
            // 600 frames at 60 a second give 10 seconds to settle.
            Game.frames(600);
        }
        finally { Application.targetFrameRate = rate; }
        Assert.True(positions(one)[3].y < -1f, "the thread does not hang: " + positions(one)[3]);
        Vector3[] p = positions(two); // a straight link, then 6 over 3 steps: 4 links of 1.5
        Assert.Equal(6, p.Length);
        // Links p1 to p5 are the four links of the second segment.
        Assert.All(Enumerable.Range(1, 4), i => Assert.InRange(Vector3.Distance(p[i], p[i + 1]), 1.45f, 1.55f));
    }
}
