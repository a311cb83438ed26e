/*
 * tests of device setup and data tracking: screen orientation and resolution, the Android storage
 * permission and SDK wait modules, and the SDK objects made at load. They also cover the records a
 * tracked level keeps in PlayerPrefs and sends to a local DataServer. The static constructor
 * points the game at that server through an environment variable before any test runs. The one
 * server is shared by every test, so tests compare with counts taken at their start or find their
 * form by level name. trackedLevel builds the tagged scenario, and untilServed steps frames with
 * short sleeps so real HTTP exchanges can finish; platform and server changes are undone in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// [device-data] J68-J70: device and build info, SDK start, data tracking sent to a local stand-in of the data server
public class DeviceDataTests
{
    /// <summary>
    /// the permission the modules ask for and the test checks once it is granted
    /// </summary>
    const string storage = "android.permission.READ_EXTERNAL_STORAGE";
    /// <summary>
    /// one server for the whole class, so its ping and form counts carry over between tests
    /// </summary>
    static readonly DataServer server = new DataServer();

    // the setting points the DataManager at the local stand-in before any of these tests runs
    static DeviceDataTests() => Environment.SetEnvironmentVariable("HOMO_DATA_SERVER", server.address);

    // a level whose scenario, tagged as the level designer tags a tracked level, runs the given default state
    static PropBase trackedLevel(GameObject level, Action<GameObject> chain)
    {
        PropBase scenario = Game.child(level, "prop-scenario").AddComponent<PropScenario>();
        // the tag that marks the level as tracked
        scenario.gameObject.tag = "DataTracking";
        DataManager.get().toggleRecordTouches(true); // a PropScenarioUnload run by an earlier test leaves the touches unrecorded
        chain(Game.state(scenario, "state-default"));
        return scenario;
    }

    // frames paced on the clock, so that the local HTTP requests answer within the game's timeouts
    static void untilServed(Func<bool> done)
    {
        // at most 2000 frames, each followed by a 2 ms sleep, so it waits at least 4 seconds of
        // clock time before it fails
        for (int i = 0; i < 2000 && !done(); i++)
        {
            Game.frames(1);
            System.Threading.Thread.Sleep(2);
        }
        // checked once more so that a timeout fails with this message
        Assert.True(done(), "the data server exchange did not happen");
    }

    static void tap(Vector2 screen)
    {
        // the touch is held for one frame, then released
        Host.touchBegin(0, screen);
        Game.frames(1);
        Host.touchEnd(0);
        Game.frames(1);
    }

    static PropBase permissionLevel(Action<GameObject> after)
    {
        PropBase door = null;
        Game.load(l =>
        {
            door = Game.prop(l, "prop-door");
            GameObject s = Game.state(door, "state-default");
            // the state waits for the SDK, asks for the permission on permCanvas, and then runs
            // whatever after adds, where the tests put their callback
            s.AddComponent<PropModWaitSdk>();
            s.AddComponent<PropModPermission>().permCanvas = Game.child(l, "canvas").AddComponent<Canvas>();
            after(s);
        });
        return door;
    }

    [Fact]
    public void J68_orientation_and_resolution_reach_the_screen_permission_and_sdk_wait_let_the_chain_go_on()
    {
        // on Android the permission is really asked; granted is cleared so nothing is left over
        // from an earlier test, and userGrants makes the request succeed
        Application.platform = RuntimePlatform.Android;
        AndroidPermissionsManager.granted.Clear();
        AndroidPermissionsManager.userGrants = true;
        DeviceOrientationManager device = null;
        bool passed = false, rotated = false;
        try
        {
            PropBase door = permissionLevel(s =>
            {
                s.AddComponent<PropCallback>().onLaunch = () => passed = true;
                // the device object is made under the level root
                device = Game.child(s.transform.root.gameObject, "device").AddComponent<DeviceOrientationManager>();
                device.userRotationIcon = Game.child(device.gameObject, "rotate-icon");
            });
            Canvas canvas = door.GetComponentInChildren<PropModPermission>().permCanvas;
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
            Assert.False(Screen.autorotateToPortrait);

            // asking for landscape left turns autorotation on and shows the icon until the device
            // is turned
            device.AskUserToRotate(ScreenOrientation.LandscapeLeft, () => rotated = true);
            Assert.Equal(ScreenOrientation.AutoRotation, Screen.orientation);
            Assert.True(device.userRotationIcon.activeSelf);
            Screen.orientation = ScreenOrientation.LandscapeLeft; // the user turns the device
            Game.frames(1);
            // after the turn the callback has run, the icon is hidden and autorotation to
            // landscape is off again
            Assert.True(rotated);
            Assert.False(device.userRotationIcon.activeSelf || Screen.autorotateToLandscapeLeft);

            // a factor of 2 halves 1080 x 1920 to 540 x 960
            ResolutionSeter.setResolution(2f);
            Assert.Equal((540, 960), (Screen.width, Screen.height));

            Game.frames(30); // the permission is asked after 3 seconds
            // the permission canvas is up and the chain is still held until the user answers
            Assert.True(canvas.enabled && !passed);
            Game.until(() => passed, 120);
            Assert.True(AndroidPermissionsManager.IsPermissionGranted(storage));
            Assert.False(canvas.enabled);
            Assert.Equal("1.0.3-12", BuildVersionTools.getVersion());
        }
        finally
        {
            // back to LinuxPlayer, full resolution and portrait; device is null if the load threw
            // before making it
            Application.platform = RuntimePlatform.LinuxPlayer;
            ResolutionSeter.setResolution(1080, 1920);
            device?.SetPortrait();
        }
    }

    [Fact]
    public void a_denied_permission_holds_the_chain_and_asks_again_off_android_it_passes_at_once()
    {
        Application.platform = RuntimePlatform.Android;
        AndroidPermissionsManager.granted.Clear();
        // this time the user refuses
        AndroidPermissionsManager.userGrants = false;
        bool passed = false;
        int asked = AndroidPermissionsManager.requests;
        try
        {
            permissionLevel(s => s.AddComponent<PropCallback>().onLaunch = () => passed = true);
            // after 100 frames, one request has been refused and the chain is still held
            Game.frames(100);
            Assert.False(passed);
            Assert.Equal(asked + 1, AndroidPermissionsManager.requests);
            // now the user grants, so the second request succeeds and the chain passes
            AndroidPermissionsManager.userGrants = true;
            Game.until(() => passed, 120);
            Assert.Equal(asked + 2, AndroidPermissionsManager.requests);
        }
        finally { Application.platform = RuntimePlatform.LinuxPlayer; }

        // off Android the permission is not asked: the chain passes within 2 frames and the
        // request count stays the same
        AndroidPermissionsManager.granted.Clear();
        passed = false;
        permissionLevel(s => s.AddComponent<PropCallback>().onLaunch = () => passed = true);
        Game.frames(2);
        Assert.True(passed);
        Assert.Equal(asked + 2, AndroidPermissionsManager.requests);
    }

    [Fact]
    public void J69_both_sdk_objects_start_themselves_at_load_and_stay()
    {
        // any level load is enough to make both SDK objects
        Game.load(l => Game.state(Game.prop(l, "prop-door"), "state-default").AddComponent<PropWait>().waitingTime = 10f);
        Assert.NotNull(GameObject.Find("(sdk-facebook)").GetComponent<HomoSdkFacebook>());
        Assert.NotNull(GameObject.Find("(sdk-AppsFlyer)").GetComponent<HomoSdkAppsFlyer>());
        Assert.True(Facebook.Unity.FB.IsInitialized);
        Assert.True(AppsFlyer.isInit);
        // the AppsFlyer app id is the package name
        Assert.Equal(HomoSdkBase.appPackageName, AppsFlyer.appId);
    }

    [Fact]
    public void J70_a_tracked_level_records_time_clicks_and_answers_then_sends_them_to_the_data_server()
    {
        PropBase scenario = null;
        CallEngineRange like = null, understand = null;
        Dictionary<string, string> saved = null;
        Game.load(l =>
        {
            scenario = trackedLevel(l, s =>
            {
                s.AddComponent<PropWait>().waitingTime = 1f; // the player plays
                s.AddComponent<PropDataSetLevelDone>();
                s.AddComponent<PropWait>().waitingTime = 0.5f; // the questions
                s.AddComponent<DataAssignAsk>();
                s.AddComponent<PropCallback>().onLaunch = () =>
                {
                    // saved records sit under an index pattern, the last one at countPp() - 1,
                    // with each value at pattern + "-" + label
                    string key = DataInfos.getDataPatternForIndex(DataManager.countPp() - 1) + "-";
                    // a snapshot of the record as saved, to compare with what the server receives
                    saved = new[] { "level_name", "time_played", "click_count", "click_void_count", "ask_like", "ask_understood" }
                        .ToDictionary(k => k, k => k == "level_name" ? PlayerPrefs.GetString(key + k) : PlayerPrefs.GetFloat(key + k).ToString());
                };
                s.AddComponent<PropDataSender>();
            });
            // trackedLevel's DataTracking tag is replaced by DataAsking
            scenario.gameObject.tag = "DataAsking";
            PropBase tracking = Game.prop(l, "prop-data-tracking");
            Game.state(tracking, "state-default").AddComponent<PropWait>().waitingTime = 10f;
            foreach (string range in new[] { "range-like", "range-understand" })
            {
                GameObject r = Game.child(tracking.gameObject, range);
                CallEngineRange answer = r.AddComponent<CallEngineRange>();
                answer.engineRange = r.AddComponent<EngineRange>();
                if (range == "range-like") like = answer; else understand = answer;
            }
            GameObject button = Game.child(l, "button"); // an input object in the middle of the screen
            button.layer = LayerMask.NameToLayer("input");
            // a 2 x 2 collider at the origin, under the centre tap
            button.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
            button.AddComponent<InputObject>();
        });
        string levelName = scenario.gameObject.scene.name;
        // the centre tap hits the button and (100, 200) hits nothing: 2 clicks, 1 of them in the
        // void
        tap(new Vector2(540, 960));
        tap(new Vector2(100, 200));
        // like at 1 and understand at 0.3 are recorded as 1 and 0, an answer over one half being a
        // yes
        like.setValue(1f);
        understand.setValue(0.3f);
        untilServed(() => server.received.Any(f => f["level_name"] == levelName));

        Assert.Equal(levelName, saved["level_name"]);
        Dictionary<string, string> sent = server.received.Single(f => f["level_name"] == levelName);
        // every saved value must reach the server unchanged
        foreach (var pair in saved) Assert.Equal(pair.Value, sent[pair.Key]);
        float time = float.Parse(sent["time_played"]);
        // time played covers the one second wait, with a small margin either side
        Assert.True(time > 0.9f && time < 1.2f, "time played " + time);
        Assert.Equal(("2", "1"), (sent["click_count"], sent["click_void_count"]));
        Assert.Equal(("1", "0", "1"), (sent["ask_like"], sent["ask_understood"], sent["level_ended"]));
        Assert.Equal(DebugInfo.getUniqIdDb(), sent["device"]);
        // once the send is accepted the record is removed, freeing PlayerPrefs index 0
        untilServed(() => DataManager.get().getDatas().Length == 0);
        Assert.False(PlayerPrefs.HasKey(DataInfos.getDataPatternForIndex(0)));
    }

    [Fact]
    public void J70_a_send_during_the_level_leaves_its_record_to_the_send_at_its_end()
    {
        PropBase scenario = null;
        Game.load(l =>
        {
            scenario = trackedLevel(l, s => s.AddComponent<PropWait>().waitingTime = 10f);
            PropBase gate = Game.prop(l, "prop-gate");
            GameObject upload = Game.state(gate, "state-upload");
            upload.AddComponent<PropWait>().waitingTime = 0.2f;
            // a send halfway through that leaves out the current record: the server is pinged, but
            // this level's record is not sent yet
            upload.AddComponent<PropDataSender>().saveCurrentData = false;
            upload.AddComponent<PropChangeStateNext>();
            GameObject play = Game.state(gate, "state-play");
            play.layer = LayerMask.NameToLayer("input");
            play.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
            // the play state moves on to end when its button is tapped
            play.AddComponent<PropInteractor>().interactor = play.AddComponent<InteractorButton>();
            play.AddComponent<PropChangeStateNext>();
            GameObject end = Game.state(gate, "state-end");
            end.AddComponent<PropDataSetLevelDone>();
            end.AddComponent<PropDataSender>();
        });
        string levelName = scenario.gameObject.scene.name;
        int pings = server.pings;
        // wait for the ping of the send halfway through
        untilServed(() => server.pings > pings);
        Game.frames(10);
        // two void taps, then a centre tap on the play button: 3 clicks, 2 in the void, and then
        // end sends with level_ended 1
        tap(new Vector2(100, 200));
        tap(new Vector2(100, 200));
        tap(new Vector2(540, 960));
        untilServed(() => server.received.Any(f => f["level_name"] == levelName));
        Dictionary<string, string> sent = server.received.Single(f => f["level_name"] == levelName);
        Assert.Equal(("3", "2", "1"), (sent["click_count"], sent["click_void_count"], sent["level_ended"]));
        untilServed(() => DataManager.get().getDatas().Length == 0);
    }

    [Fact]
    public void recording_can_be_paused_and_data_stays_saved_while_the_server_is_off_or_internet_disabled()
    {
        PropBase scenario = null;
        Game.load(l => scenario = trackedLevel(l, s =>
        {
            // the default state pauses both time and touch recording
            s.AddComponent<PropDataRec>().record = false;
            s.AddComponent<PropDataRecTouches>().record = false;
            s.AddComponent<PropWait>().waitingTime = 10f;
            // a sibling of state-default under the scenario, turning recording back on
            GameObject on = Game.child(s.transform.parent.gameObject, "state-on");
            on.AddComponent<PropDataRec>().record = true;
            on.AddComponent<PropDataRecTouches>().record = true;
            on.AddComponent<PropWait>().waitingTime = 10f;
        }));
        DataInfos data = DataManager.get().getData();
        // the time before the 15 paused frames
        float paused = data.getFloatValue(DataInfos.DataLabelsFloat.time_played);
        Game.frames(15);
        tap(new Vector2(100, 200));
        // while paused, neither the time nor the tap is counted
        Assert.Equal((paused, 0f), (data.getFloatValue(DataInfos.DataLabelsFloat.time_played), data.getFloatValue(DataInfos.DataLabelsFloat.click_count)));
        scenario.queueState("on");
        Game.frames(15);
        tap(new Vector2(100, 200));
        Assert.True(data.getFloatValue(DataInfos.DataLabelsFloat.time_played) > 0.4f);
        Assert.Equal(1f, data.getFloatValue(DataInfos.DataLabelsFloat.click_count));

        // stopTracking ends the current record, and the counts are taken after it
        DataManager.get().stopTracking();
        Assert.Null(DataManager.get().getData());
        int saved = DataManager.countPp(), pings = server.pings, sent = server.received.Length;
        try
        {
            // with internet off, a send makes no contact, so the ping count stays the same
            DataManager.get().debugToggleInternet(false);
            DataManager.send_datas();
            Game.frames(10);
            Assert.Equal(pings, server.pings);
            DataManager.get().debugToggleInternet(true);
            // the server answers pings with 404, so a ping happens but no form is sent and the
            // records stay saved
            server.pong = "404";
            DataManager.send_datas();
            untilServed(() => server.pings > pings);
            Game.frames(10);
        }
        finally { server.pong = "0"; }
        Assert.Equal(pings + 1, server.pings);
        Assert.Equal(sent, server.received.Length);
        Assert.Equal(saved, DataManager.countPp());
        // this level's record is still among those kept
        Assert.Contains(DataManager.get().getDatas(), d => d.getStringValue(DataInfos.DataLabelsString.level_name) == scenario.gameObject.scene.name);
    }

    [Fact]
    public void J70_an_answer_over_one_half_is_a_yes_and_a_refused_record_stays_saved_alone_while_the_accepted_ones_go()
    {
        PropBase first = null;
        CallEngineRange like = null;
        Game.load(l =>
        {
            first = trackedLevel(l, s =>
            {
                s.AddComponent<PropWait>().waitingTime = 1.5f; // the answer eases to its value
                s.AddComponent<PropDataSetLevelDone>();
                s.AddComponent<DataAssignAsk>();
                s.AddComponent<PropWait>().waitingTime = 10f;
            });
            PropBase tracking = Game.prop(l, "prop-data-tracking");
            Game.state(tracking, "state-default").AddComponent<PropWait>().waitingTime = 10f;
            GameObject r = Game.child(tracking.gameObject, "range-like");
            like = r.AddComponent<CallEngineRange>();
            like.engineRange = r.AddComponent<EngineRange>();
        });
        // 0.75 is over one half, so it counts as a yes; 50 frames let the answer ease in and the
        // 1.5 second wait end
        like.setValue(0.75f);
        Game.frames(50);
        Assert.Equal(1f, DataManager.get().getData().getFloatValue(DataInfos.DataLabelsFloat.ask_like));
        // stopTracking leaves the first record saved, to go out with the next send
        DataManager.get().stopTracking();
        string accepted = first.gameObject.scene.name;
        try
        {
            // the server refuses forms from the second level, named here
            string refused = server.refused = Game.load(l => trackedLevel(l, s =>
            {
                s.AddComponent<PropWait>().waitingTime = 0.2f;
                s.AddComponent<PropDataSender>();
            })).scene.name;
            // both levels reach the server, but only the accepted record is removed
            untilServed(() => server.received.Any(f => f["level_name"] == refused) && server.received.Any(f => f["level_name"] == accepted));
            untilServed(() => DataManager.get().getDatas().Length == 1);
            Assert.Equal(refused, DataManager.get().getDatas()[0].getStringValue(DataInfos.DataLabelsString.level_name));
            Assert.Equal(1, DataManager.countPp());
            // the one remaining record now sits at index 0
            Assert.Equal(refused, PlayerPrefs.GetString(DataInfos.getDataPatternForIndex(0) + "-level_name"));
        }
        finally
        {
            // all forms are accepted again and the stored records are sent until none are left, so
            // later tests start empty
            server.refused = null;
            DataManager.send_datas();
            untilServed(() => DataManager.get().getDatas().Length == 0);
        }
    }
}
