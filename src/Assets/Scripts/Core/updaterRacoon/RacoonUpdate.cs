using UnityEngine;

/// <summary>
/// Writes its range from other values each frame while it is active (updated by the engine once the scene is setup)
/// </summary>
public abstract class RacoonUpdate : EngineObject
{
    public EngineRange rangeTarget;

    protected abstract void updateRacoon();

    protected override void updateEngine()
    {
        base.updateEngine();
        updateRacoon();
    }

    // starts or stops the updates; a stopped racoon stays stopped when a new scene is setup
    public void toggle(bool flag)
    {
        LogHomo.engineo(name + " >> racoon toggle (" + flag + ")", this);
        subscribeToUpdateOnSetup = flag;
        setActivity(flag);
    }
}
