/*
 * tests of the camera rig driven by simulated touches, a follow target, prop camera modules and
 * carriers. level builds a fresh rig for each test, and Dispose removes it so the next test starts
 * from the boot camera again. level boots the game and turns the boot camera off, so the rig,
 * tagged MainCamera, becomes the camera in use. It then loads a level holding the rig, a 20 x 20
 * zone centred on the origin and whatever the test adds. The numbers assume a 1080 x 1920 screen
 * and a size of 5: the view is 5.625 units wide, so its centre can go at most 10 - 2.8125 = 7.1875
 * across from the origin.
 */
using System;
using UnityEngine;
using Xunit;

// [camera] J55-J56: the camera rig under touches, carriers and camera modules
public class CameraTests : IDisposable
{
    /// <summary>
    /// made inside each level load and destroyed again by Dispose
    /// </summary>
    GameObject rig;
    /// <summary>
    /// the camera that Camera.main finds right after boot, kept so Dispose can turn it back on
    /// </summary>
    Camera bootCamera;

    // the level holds a camera rig (kept across loads, as CameraBase does) and a 20 x 20 camera zone at the origin
    void level(Action<GameObject> more = null)
    {
        Game.boot();
        bootCamera = Camera.main;
        // with the boot camera off, Camera.main resolves to the rig, the enabled camera tagged
        // MainCamera
        bootCamera.enabled = false;
        Game.load(l =>
        {
            rig = new GameObject("[camera-rig]") { tag = "MainCamera" };
            rig.AddComponent<Camera>();
            rig.AddComponent<CameraBase>();
            rig.AddComponent<CameraDragZone>();
            rig.AddComponent<CameraPinchZoom>();
            rig.AddComponent<CameraFollow>();
            GameObject zone = Game.child(l, "zone");
            zone.tag = "CameraZone";
            zone.AddComponent<BoxCollider2D>().size = new Vector2(20f, 20f);
            // the extras run inside the same load, after the rig and zone exist, so a test can
            // parent the rig or place objects here
            more?.Invoke(l);
        });
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy(rig);
        // carrier state is static, so a carrier enabled in one test would otherwise still drive
        // the camera in the next
        CameraCarrier.disableCarrier();
        bootCamera.enabled = true;
        // Destroy takes effect at the end of the frame, so one frame is stepped before the next
        // test builds its own rig
        Game.frames(1);
    }

    [Fact]
    public void J55_a_drag_moves_the_camera_inside_its_zone_and_a_pinch_zooms_within_limits()
    {
        level();
        Assert.Equal(Vector3.zero, rig.transform.position);
        Host.touchBegin(0, new Vector2(540f, 960f));
        Game.frames(1);
        // the finger moves 200 pixels left and the camera moves the other way; at 1920 / 10 = 192
        // pixels a unit that is about 1.04 units along x
        Host.touchMove(0, new Vector2(340f, 960f));
        Game.frames(5);
        Assert.Equal(200f / 192f, rig.transform.position.x, 2);   // 1920 pixels show 10 units
        // a drag far past the left edge pushes the camera right until the zone stops it; the range
        // only checks that it passed 2 and not the 7.1875 border
        Host.touchMove(0, new Vector2(-3000f, 960f));
        Game.frames(10);
        float halfWidth = 5f * 1080f / 1920f;
        Assert.InRange(rig.transform.position.x, 2f, 10f - halfWidth);
        Host.touchEnd(0);
        // the touch is released and settled before the pinch, so the two gestures do not mix
        Game.frames(2);

        // the fingers start 80 pixels apart and spread to 120; spreading zooms in, so the size
        // drops below 5
        Host.touchBegin(0, new Vector2(500f, 900f));
        Host.touchBegin(1, new Vector2(580f, 900f));
        Game.frames(1);
        Host.touchMove(0, new Vector2(480f, 900f));
        Host.touchMove(1, new Vector2(600f, 900f));
        Game.frames(20);
        Camera cam = rig.GetComponent<Camera>();
        Assert.InRange(cam.orthographicSize, 1.5f, 4.99f);
        // a spread to the full screen width holds the size at its lower limit of 1.5
        Host.touchMove(0, new Vector2(0f, 900f));
        Host.touchMove(1, new Vector2(1080f, 900f));
        Game.frames(30);
        Assert.Equal(1.5f, cam.orthographicSize, 2);
        Host.touchEnd(0);
        Host.touchEnd(1);
        Game.frames(2);
    }

    [Fact]
    public void J55_the_camera_follows_its_target_within_the_zone()
    {
        Transform ball = null;
        level(l => ball = Game.child(l, "ball").transform);
        ball.position = new Vector3(2f, 3f, 0f);
        rig.GetComponent<CameraFollow>().setTarget(ball);
        // sixty frames give the follow time to settle on the ball at (2, 3)
        Game.frames(60);
        Assert.True(Vector2.Distance(rig.transform.position, ball.position) < 0.05f);
        // a target far outside the zone: the camera stops at the 7.1875 border instead of reaching
        // 50
        ball.position = new Vector3(50f, 0f, 0f);
        Game.frames(90);
        Assert.Equal(10f - 5f * 1080f / 1920f, rig.transform.position.x, 2);
    }

    [Fact]
    public void J55_a_camera_rig_under_the_level_root_stays_in_the_level_and_its_props_start()
    {
        PropBase prop = null;
        level(l =>
        {
            // under the level root the rig is no longer a root object, so keeping it across loads
            // only logs a warning and the rig stays in the level
            rig.transform.SetParent(l.transform);
            prop = Game.prop(l, "prop");
            Game.state(prop, "state-default").AddComponent<PropWait>().waitingTime = 10f;
        });
        // the prop still starts its default state with the rig inside the level
        Assert.Equal("state-default", Game.stateOf(prop));
        Assert.Contains(Game.logs, l => l.Contains("DontDestroyOnLoad only works for root GameObjects"));
    }

    [Fact]
    public void J56_camera_modules_move_and_shake_the_camera_and_a_carrier_drives_it()
    {
        PropBase prop = null;
        CameraCarrier carrier = null;
        level(l =>
        {
            prop = Game.prop(l, "prop-cam");
            Transform mark = Game.child(l, "mark").transform;
            mark.position = new Vector3(3f, 4f, 0f);
            Game.state(prop, "state-default").AddComponent<PropWait>().waitingTime = 10f;
            // the look state puts the camera on the mark at (3, 4), shakes it and then moves on to
            // the next state, done
            GameObject look = Game.state(prop, "state-look");
            look.AddComponent<PropCameraSetPosition>().target = mark;
            look.AddComponent<PropCameraShake>().shakeTime = 0.3f;
            look.AddComponent<PropChangeStateNext>();
            Game.state(prop, "state-done").AddComponent<PropWait>().waitingTime = 10f;
            carrier = Game.child(l, "carrier").AddComponent<CameraCarrier>();
            carrier.transform.position = new Vector3(-2f, 1f, 0f);
            // the half scale of the carrier halves the camera size, down to the width limit
            // checked below
            carrier.transform.localScale = Vector3.one * 0.5f;
        });
        prop.queueState("look");
        Game.frames(4);
        // a few frames in, the shake has moved the camera off the mark
        Assert.NotEqual(new Vector2(3f, 4f), (Vector2)rig.transform.position);   // shaking
        Game.until(() => prop.isAtState("done"), 30);
        // once the prop is done, the shake has ended and the camera rests exactly on the mark
        Assert.Equal(new Vector2(3f, 4f), (Vector2)rig.transform.position);

        carrier.setCameraCarrierEnabled(true);
        Game.frames(2);
        Assert.Equal(new Vector2(-2f, 1f), (Vector2)rig.transform.position);
        // a width of 10 on a 1080 x 1920 screen needs a size of 10 / (2 x 0.5625) = 8.89
        float widest = Mathf.Max(CameraBase.cameraOrthoSize * 0.5f, 10f / (2f * 1080f / 1920f));   // CameraBase keeps a width of 10 at least
        Assert.Equal(widest, rig.GetComponent<Camera>().orthographicSize, 2);
    }

    [Fact]
    public void J56_a_carrier_enabled_after_another_takes_the_camera_alone()
    {
        CameraCarrier first = null, second = null;
        level(l =>
        {
            first = Game.child(l, "carrier-1").AddComponent<CameraCarrier>();
            first.transform.position = new Vector3(-2f, 1f, 0f);
            second = Game.child(l, "carrier-2").AddComponent<CameraCarrier>();
            second.transform.position = new Vector3(2f, -1f, 0f);
        });
        first.setCameraCarrierEnabled(true);
        Game.frames(2);
        // the later carrier takes over from the first
        second.setCameraCarrierEnabled(true);
        Game.frames(2);
        Assert.Equal(new Vector2(2f, -1f), (Vector2)rig.transform.position);
        // turning off the carrier in use leaves the camera where it was; it does not go back to
        // the first carrier
        second.setCameraCarrierEnabled(false);
        Game.frames(2);
        Assert.Equal(new Vector2(2f, -1f), (Vector2)rig.transform.position);
    }

    [Fact]
    public void J56_a_camera_shake_gives_the_camera_back_its_place_and_parent()
    {
        Transform mount = null;
        // the rig hangs under a mount, so the shake must restore both its position and its parent
        level(l => rig.transform.SetParent(mount = Game.child(l, "mount").transform));
        Vector3 start = rig.transform.position;
        rig.AddComponent<CameraShake>().ShakeCam(0.5f, 0.3f, 0.05f);
        Game.frames(4);
        Assert.NotEqual(start, rig.transform.position);   // shaking
        Game.frames(15);
        // after 19 frames in all, the camera is back exactly on its start
        Assert.Equal(start, rig.transform.position);
        Assert.Same(mount, rig.transform.parent);
    }

    [Fact]
    public void J55_a_drag_past_the_zone_holds_the_camera_at_the_zone_border()
    {
        level();
        Host.touchBegin(0, new Vector2(540f, 960f));
        Game.frames(1);
        Host.touchMove(0, new Vector2(-3000f, 960f));
        Game.frames(10);
        // a drag past the zone stops at the same 7.1875 border as a follow past it
        Assert.Equal(10f - 5f * 1080f / 1920f, rig.transform.position.x, 2);
        Host.touchEnd(0);
        Game.frames(2);
    }

    [Fact]
    public void J56_a_lerped_camera_size_reaches_its_target()
    {
        PropBase prop = null;
        Camera cam = null;
        level(l =>
        {
            prop = Game.prop(l, "prop-zoom");
            cam = Game.child(l, "second-camera").AddComponent<Camera>();
            cam.orthographicSize = 5f;
            GameObject s = Game.state(prop, "state-default");
            var fov = s.AddComponent<PropSetCameraFov>();
            (fov.target, fov.FOVValueTarget, fov.transitionType) = (cam, 3f, eTransfertType.Lerp);
            s.AddComponent<PropChangeStateNext>();
            Game.state(prop, "state-done").AddComponent<PropWait>().waitingTime = 10f;
        });
        Game.until(() => prop.isAtState("done"), 300);
        // the exact 3 shows that the lerp ends on its target instead of only coming near it
        Assert.Equal(3f, cam.orthographicSize);
    }
}
