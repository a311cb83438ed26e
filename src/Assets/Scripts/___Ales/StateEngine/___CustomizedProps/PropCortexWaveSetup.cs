/*
 * Configures the target and gameplay waves. On launch each wave gets its texture and its
 * level-design values, and when the module ends both start scrolling. The editor context menu
 * applies the same setup without running the module.
 */
using System;
using UnityEngine;

public class PropCortexWaveSetup : PropModule
{
    [Header("setup")]

    public Texture wave_gameplay_sprite;
    public PropCortexWaveSetupData wave_gameplay_setup;

    public Texture wave_target_sprite;
    public PropCortexWaveSetupData wave_target_setup;

    [Header("generic")]

    public MachineSoundWave wave_target;
    public MachineSoundWave wave_gameplay;

    [Serializable()]
    public struct PropCortexWaveSetupData
    {
        public float amplitude;
        public float speed;
        public float frequence;
        public float offset;
    }

    public override string getSummary()
    {
        return "setup une wave";
    }

    protected override void launch()
    {
        base.launch();
        setupWaves();
    }

    protected void setupWaves()
    {
        wave_target.setupVisual(wave_target_sprite);
        wave_gameplay.setupVisual(wave_gameplay_sprite);

        wave_target.setupLdWave(wave_target_setup);
        wave_gameplay.setupLdWave(wave_gameplay_setup);
    }

    protected override void endProcess()
    {
        base.endProcess();

        // Scrolling starts only after the module's process ends, not at launch.
        wave_target.callScrolling();
        wave_gameplay.callScrolling();
    }

    [ContextMenu("apply")]
    protected void context_apply()
    {
        setupWaves();
    }
}
