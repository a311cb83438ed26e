/*
 * Reference wave that publishes its amplitude, sync and frequency progress into three engine
 * ranges every frame.
 */
using UnityEngine;

public class MachineSoundWaveTarget : MachineSoundWave
{
    [Header("sound e-range")]
    public EngineRange erAmpl;
    public EngineRange erSync;
    public EngineRange erFreq;

    protected override void updateEngine()
    {
        base.updateEngine();

        erAmpl.setProgress(getAmpltProgress());
        erSync.setProgress(getOffsetProgress());
        erFreq.setProgress(getFreqProgress());
    }
}
