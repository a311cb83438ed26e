/*
 * Player-controlled wave: three rotation wheels set amplitude, frequency and sync each frame, and
 * level setup pushes its values onto the wheels. While scrolling, the wave follows the target
 * wave's scroll offset shifted by the sync mismatch.
 */
using UnityEngine;

public class MachineSoundWaveGameplay : MachineSoundWave
{

    [Header("other wave")]
    public MachineSoundWave wave_target;
    [Header("interactor link")]
    public InteractorRotationLimit wheelAmpl;
    public InteractorRotationLimit wheelFreq;
    public InteractorRotationLimit wheelSync;

    [Header("debug, read only")]
    public float diff;

    public override void setupLdWave(PropCortexWaveSetup.PropCortexWaveSetupData data)
    {
        base.setupLdWave(data);

        if (wheelAmpl != null)
        {
            wheelAmpl.setProgress(data.amplitude, true);
        }

        if (wheelFreq != null)
        {
            wheelFreq.setProgress(data.frequence, true);
        }

        if (wheelSync != null)
        {
            wheelSync.setProgress(data.offset, true);
        }
    }

    protected override void updateEngine()
    {
        base.updateEngine();
        // The wheelAmpl check gates reading all three wheels.
        if (wheelAmpl != null)
        {
            updateWaveParam(wheelAmpl.getProgress(),
                            wheelFreq.getProgress(),
                            wheelSync.getProgress());
        }
    }

    // directly offset the wave using target offset
    protected override void update_offset()
    {
        offsetCurrent = wave_target.getCurrentOffset();

        float otherOffset = wave_target.getRealOffsetProgress();
        diff = otherOffset - wheelSync.getProgress();

        // Example: a target offset of 0.4 and a wheel at 0.3 give diff 0.1, shifting this wave 0.1
        // from the target's scroll. Equal values line the two up exactly.
        offsetCurrent += diff;
    }
}
