/*
 * tests sound modules by building props in a loaded scene and reading the audio state directly.
 * FMOD events go through FmodAudioManager, which keeps parallel lists of loaded paths and
 * instances; the helpers read playback state, parameters and bus volumes through FMOD's
 * out-parameter getters. Clip modules play generated AudioClips on AudioSources under
 * AudioManager, and playing finds which sources are sounding a given clip. Tests that mute sound
 * or music turn both back on at the end, because that setting and its prefs outlive a single test
 */
using System.Linq;
using System.Reflection;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using Xunit;

// [sound] J57-J58: FMOD events, parameters, buses and mute prefs; clips on AudioSource channels, controllers, enable behaviours
public class SoundTests
{
    /// <summary>
    /// the FMOD getters return a result code that is ignored here; only the out value is used
    /// </summary>
    static PLAYBACK_STATE playback(EventInstance e) { e.getPlaybackState(out PLAYBACK_STATE s); return s; }
    static float busVolume(string path) { RuntimeManager.GetBus(path).getVolume(out float v); return v; }
    static float parameter(EventInstance e, string name) { e.getParameter(name, out ParameterInstance p); p.getValue(out float v); return v; }
    /// <summary>
    /// loadedPaths and loadedEvents are matched by index; a path that was never loaded gives -1,
    /// and the indexer then throws instead of returning a default
    /// </summary>
    static EventInstance loaded(string path) => FmodAudioManager.get().loadedEvents[FmodAudioManager.get().loadedPaths.IndexOf(path)];
    /// <summary>
    /// mono, non-streamed, at 44100 samples per second, so 1 second is 44100 samples and 0.5 is
    /// 22050
    /// </summary>
    static AudioClip clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    /// <summary>
    /// only sources under AudioManager that are playing this exact clip count; stopped ones are
    /// left out
    /// </summary>
    static AudioSource[] playing(AudioClip c) => AudioManager.get().GetComponentsInChildren<AudioSource>().Where(s => s.clip == c && s.isPlaying).ToArray();
    static void wait(GameObject state) => state.AddComponent<PropWait>().waitingTime = 10f;

    /// <summary>
    /// waitIf lists playback states in which the module holds the chain, e.g. PLAYING keeps the
    /// radio in its default state while the music plays
    /// </summary>
    static PropFmodSetEvent fmodEvent(GameObject state, string path, PropFmodSetEvent.eventAction action, params PLAYBACK_STATE[] waitIf)
    {
        var e = state.AddComponent<PropFmodSetEvent>();
        e._event = path;
        e.action = action;
        e.waitIfStateIs = waitIf;
        return e;
    }

    [Fact]
    public void J57_an_fmod_event_holds_the_chain_while_it_plays_a_knob_sets_its_parameter_and_mutes_write_prefs_and_buses()
    {
        PropBase radio = null, knob = null;
        PropFmodSetEvent music = null;
        Game.load(l =>
        {
            radio = Game.prop(l, "prop-radio");
            GameObject on = Game.state(radio, "state-default");
            // the radio stays in default while the music plays; stopping it lets
            // PropChangeStateNext move the radio to off
            music = fmodEvent(on, "event:/Music/Radio", PropFmodSetEvent.eventAction.Play, PLAYBACK_STATE.PLAYING);
            on.AddComponent<PropChangeStateNext>();
            wait(Game.state(radio, "state-off"));

            knob = Game.prop(l, "prop-knob");
            wait(Game.state(knob, "state-default"));
            GameObject turn = Game.state(knob, "state-turn");
            var volume = turn.AddComponent<PropFmodEventSetParameter>();
            volume.prop_event = music;
            // the parameter is given with the event path in front but is read back below by its
            // short name "volume"
            volume.parameter = "event:/Music/Radio/volume";
            volume.value = 0.7f;
            var stop = turn.AddComponent<PropFmodStopEvent>();
            stop.targetEvent = music;
            stop.stopMode = PropFmodStopEvent.stopmode.Stop;
            GameObject mute = Game.state(knob, "state-mute");
            // muting sound writes sound_on 0 and silences the SFX bus; toggling music, which is
            // on, turns it off with its pref and bus
            mute.AddComponent<PropSoundMute>()._type = PropSoundMute.type.sound;
            mute.AddComponent<PropToggleSound>()._type = PropToggleSound.type.music;
            wait(mute);
        });
        // both start on, so the mute state has something to turn off and the toggle a known
        // direction
        FmodAudioManager.get().setMusic(true);
        FmodAudioManager.get().setSound(true);
        Game.frames(10);
        Assert.Equal(PLAYBACK_STATE.PLAYING, playback(music.eventInstance));
        Assert.Equal("state-default", Game.stateOf(radio));

        knob.queueState("turn");
        Game.until(() => radio.isAtState("off"), 10);
        Assert.Equal(0.7f, parameter(music.eventInstance, "volume"));
        Assert.Equal(PLAYBACK_STATE.STOPPED, playback(music.eventInstance));

        knob.queueState("mute");
        Game.frames(3);
        // the default of 1 makes a missing key fail the check instead of passing as 0
        Assert.Equal(0, PlayerPrefs.GetInt("sound_on", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("music_on", 1));
        Assert.Equal(0f, busVolume("bus:/SFX"));
        Assert.Equal(0f, busVolume("bus:/MUSIC"));
        // restores sound and music for the tests that follow
        FmodAudioManager.get().setMusic(true);
        FmodAudioManager.get().setSound(true);
    }

    [Fact]
    public void J58_clip_modules_play_their_clips_on_sfx_sources_and_the_chain_goes_on()
    {
        AudioClip bell = clip("bell"), ding = clip("ding"), dong = clip("dong");
        PropBase door = null;
        Game.load(l =>
        {
            door = Game.prop(l, "prop-door");
            wait(Game.state(door, "state-default"));
            GameObject ring = Game.state(door, "state-ring");
            ring.AddComponent<PropAudioClipPlay>().audioClip = bell;
            // the random module picks one of the two clips, so exactly one of ding and dong is
            // sounding
            ring.AddComponent<PropAudioClipsPlayRandom>().audioClips = new[] { ding, dong };
            ring.AddComponent<PropChangeStateNext>();
            wait(Game.state(door, "state-rung"));
        });
        door.queueState("ring");
        Game.until(() => door.isAtState("rung"), 10);
        // the bell plays on a single source, and that source is named "Sfx"
        Assert.Equal("Sfx", Assert.Single(playing(bell)).name);
        Assert.Equal(1, playing(ding).Length + playing(dong).Length);
    }

    [Fact]
    public void a_reloaded_event_gets_a_new_instance_while_the_loaded_one_plays_and_kill_stops_them_all()
    {
        PropBase drum = null;
        PropFmodSetEvent hit = null;
        Game.load(l =>
        {
            drum = Game.prop(l, "prop-drum");
            wait(Game.state(drum, "state-default"));
            GameObject beat = Game.state(drum, "state-hit");
            // Reload makes a new instance each time the state starts and leaves the earlier one
            // playing
            hit = fmodEvent(beat, "event:/FX/Drum", PropFmodSetEvent.eventAction.Reload);
            wait(beat);
            GameObject kill = Game.state(drum, "state-kill");
            kill.AddComponent<PropKillFmod>();
            wait(kill);
        });
        drum.queueState("hit");
        Game.frames(2);
        EventInstance first = hit.eventInstance;
        // going back to default lets hit be entered again, which starts the module a second time
        drum.queueState("default");
        Game.frames(2);
        drum.queueState("hit");
        Game.frames(2);
        EventInstance second = hit.eventInstance;
        Assert.False(first.Equals(second));
        Assert.Equal(PLAYBACK_STATE.PLAYING, playback(first));
        Assert.Equal(PLAYBACK_STATE.PLAYING, playback(second));

        drum.queueState("kill");
        Game.frames(2);
        Assert.Equal(PLAYBACK_STATE.STOPPED, playback(first));
        Assert.Equal(PLAYBACK_STATE.STOPPED, playback(second));
        // the kill stops every instance and empties the manager's list
        Assert.Empty(FmodAudioManager.get().loadedEvents);
    }

    [Fact]
    public void a_protected_event_survives_clearing_takes_its_parameter_and_loses_its_protection()
    {
        const string path = "event:/Music/Ambience";
        PropBase amb = null;
        Game.load(l =>
        {
            amb = Game.prop(l, "prop-amb");
            GameObject play = Game.state(amb, "state-default");
            // dontDestroyOnLoad protects the event, so ClearSounds below leaves it loaded and
            // playing
            fmodEvent(play, path, PropFmodSetEvent.eventAction.Play).dontDestroyOnLoad = true;
            var wind = play.AddComponent<PropFmodSetParameterProtected>();
            wind.eventPath = path;
            // set through the protected path, so it reaches the instance that ClearSounds kept
            wind.parameter = path + "/wind";
            wind.value = 0.4f;
            wait(play);
            GameObject unprotect = Game.state(amb, "state-unprotect");
            unprotect.AddComponent<PropFmodRemoveProtectedEvent>().eventPath = path;
        });
        FmodAudioManager.get().ClearSounds();
        Assert.Equal(PLAYBACK_STATE.PLAYING, playback(loaded(path)));
        Assert.Equal(0.4f, parameter(loaded(path), "wind"));

        amb.queueState("unprotect");
        Game.frames(2);
        Assert.DoesNotContain(path, FmodAudioManager.get().protectedPaths);
        // a second removal finds nothing to remove and only logs the error checked below
        amb.queueState("unprotect");
        Game.frames(2);
        Assert.Contains(Game.logs, m => m.Contains("Cannot Find Protected Event named " + path));
        // no longer protected, so this clear unloads it
        FmodAudioManager.get().ClearSounds();
        Assert.DoesNotContain(path, FmodAudioManager.get().loadedPaths);
    }

    [Fact]
    public void the_sound_pref_drives_the_toggle_condition_and_footsteps_play_only_when_active()
    {
        PropBase speaker = null;
        SkeletonStep walker = null;
        Game.load(l =>
        {
            speaker = Game.prop(l, "prop-speaker");
            wait(Game.state(speaker, "state-default"));
            GameObject ask = Game.state(speaker, "state-ask");
            var ifOn = ask.AddComponent<PropChangeStateBySoundToggle>();
            ifOn.soundType = PropToggleSound.type.sound;
            ifOn.stateName = "loud";
            wait(Game.state(speaker, "state-loud"));
            walker = Game.child(l, "walker").AddComponent<SkeletonStep>();
        });
        // with sound off, the toggle condition does not move the speaker to loud
        FmodAudioManager.get().setSound(false);
        speaker.queueState("ask");
        Game.frames(3);
        Assert.False(speaker.isAtState("loud"));
        FmodAudioManager.get().setSound(true);
        speaker.queueState("ask");
        Game.until(() => speaker.isAtState("loud"), 5);

        // SendMessage calls the walker's methods by name, as an animation event would, and the
        // step event then plays
        walker.gameObject.SendMessage("StepNoise");
        Assert.Equal(PLAYBACK_STATE.PLAYING, playback(loaded(walker._event)));
        // when inactive, the hang-up event is loaded but ends up stopped
        walker.active = false;
        walker.gameObject.SendMessage("HangUp");
        Assert.Equal(PLAYBACK_STATE.STOPPED, playback(loaded(walker._phoneHangUp)));
    }

    [Fact]
    public void overlapping_clips_take_free_sources_that_are_reused_once_done_and_a_missing_clip_only_warns()
    {
        AudioClip tick = clip("tick", 0.5f);
        PropBase clock = null;
        Game.load(l =>
        {
            clock = Game.prop(l, "prop-clock");
            wait(Game.state(clock, "state-default"));
            GameObject tock = Game.state(clock, "state-tick");
            // the null in the middle is skipped with a warning naming its index, 1, and the two
            // ticks still play
            tock.AddComponent<PropAudioClipsPlay>().audioClips = new[] { tick, null, tick };
            tock.AddComponent<PropChangeStateNext>();
            wait(Game.state(clock, "state-after"));
        });
        clock.queueState("tick");
        Game.until(() => clock.isAtState("after"), 10);
        Assert.Equal(2, playing(tick).Length);
        Assert.Contains(Game.logs, m => m.Contains("Missing AudioClip ref at index 1"));

        // the source count is taken once both ticks are done, to show that replaying reuses them
        // instead of adding more
        int sources = AudioManager.get().GetComponentsInChildren<AudioSource>().Length;
        Game.frames(20);
        Assert.Empty(playing(tick));
        clock.queueState("tick");
        Game.until(() => playing(tick).Length == 2, 5);
        Assert.Equal(sources, AudioManager.get().GetComponentsInChildren<AudioSource>().Length);
    }

    [Fact]
    public void controllers_play_pause_resume_and_stop_their_audio_source()
    {
        PropBase radio = null;
        AudioSourceController speaker = null;
        Game.load(l =>
        {
            radio = Game.prop(l, "prop-radio");
            wait(Game.state(radio, "state-default"));
            GameObject source = Game.child(radio.gameObject, "speaker");
            source.AddComponent<AudioSource>().clip = clip("song", 3f);
            speaker = source.AddComponent<AudioSourceController>();
            // state names come from the enum names, giving "state-Play" and "state-Pause"; these
            // modules find the controller by its name "speaker"
            foreach (var setup in new[] { eAudioSourceControllerSetup.Play, eAudioSourceControllerSetup.Pause })
            {
                GameObject s = Game.state(radio, "state-" + setup);
                var one = s.AddComponent<PropAudioSourceControllerSetup>();
                one.controlerName = "speaker";
                one.controllerSetup = setup;
                wait(s);
            }
            GameObject stop = Game.state(radio, "state-Stop");
            // the plural module takes direct references instead of a name
            var all = stop.AddComponent<PropAudioSourceControllersSetup>();
            all.controllers = new[] { speaker };
            all.controllerSetup = eAudioSourceControllerSetup.Stop;
            wait(stop);
        });
        AudioSource audio = speaker.GetComponent<AudioSource>();
        radio.queueState("Play");
        Game.frames(16);
        Assert.True(audio.isPlaying);
        radio.queueState("Pause");
        Game.frames(10);
        Assert.False(audio.isPlaying);
        float pausedAt = audio.time;
        // pausing keeps the play position, so it must be past the start after sixteen frames of
        // play
        Assert.True(pausedAt > 0.4f, "paused at " + pausedAt);
        radio.queueState("Play");
        Game.frames(2);
        // playing again resumes from the paused time, not from the start
        Assert.True(audio.isPlaying && audio.time >= pausedAt, "did not resume from " + pausedAt + ": " + audio.time);
        radio.queueState("Stop");
        Game.frames(2);
        Assert.False(audio.isPlaying);
        // stopping, unlike pausing, puts the source back at time 0
        Assert.Equal(0f, audio.time);
    }

    [Fact]
    public void enable_behaviours_play_their_clips_on_enable_in_turn_and_not_just_after_load()
    {
        AudioClip ding = clip("ding"), dong = clip("dong"), click = clip("click");
        GameObject chime = null, button = null;
        Game.load(l =>
        {
            chime = Game.child(l, "chime");
            chime.SetActive(false);
            chime.AddComponent<EBAudioClipsPlaySequential>().audioClips.AddRange(new[] { ding, dong });
            button = Game.child(l, "button");
            var press = button.AddComponent<EBAudioClipPlay>();
            press.audioClip = click;
            // dontReactOnLoad keeps the button silent on its first enable during the load; only
            // later enables play the click
            press.dontReactOnLoad = true;
        });
        Assert.Empty(playing(click));
        Game.frames(10);
        button.SetActive(false);
        button.SetActive(true);
        Assert.Single(playing(click));

        // each enable plays the next clip in the list: ding, then dong
        chime.SetActive(true);
        Assert.Single(playing(ding));
        chime.SetActive(false);
        chime.SetActive(true);
        Assert.Single(playing(dong));
        // frames pass so the earlier clips can end; the next enable wraps the sequence back to
        // ding
        Game.frames(31);
        chime.SetActive(false);
        chime.SetActive(true);
        Assert.Single(playing(ding));
    }

    [Fact]
    public void footsteps_overlap_on_their_own_instances_and_the_phone_follows_the_sound_pref_too()
    {
        SkeletonStep walker = null;
        Game.load(l =>
        {
            walker = Game.child(l, "walker").AddComponent<SkeletonStep>();
            (walker._event, walker._phoneHangUp) = ("event:/FX/Test/Step", "event:/FX/Test/Hang-up");
        });
        FmodAudioManager fmod = FmodAudioManager.get();
        // every instance loaded for the path, since steps may each have their own
        EventInstance[] all(string path) => fmod.loadedEvents.Where((e, i) => fmod.loadedPaths[i] == path).ToArray();
        fmod.setSound(true);
        walker.StepNoise();
        // the second step gets its own instance, so two are playing at once
        walker.StepNoise();                                 // the first step still sounds
        Assert.Equal(new[] { PLAYBACK_STATE.PLAYING, PLAYBACK_STATE.PLAYING }, all(walker._event).Select(playback));
        fmod.setSound(false);
        walker.HangUp();
        // reads the instance's private data by reflection to get the volume given to the hang-up
        // while sound is off, expected 0
        object data = typeof(EventInstance).GetField("data", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(all(walker._phoneHangUp)[0]);
        Assert.Equal(0f, data.GetType().GetField("volume").GetValue(data));
        // restores sound for the tests that follow
        fmod.setSound(true);
    }
}
