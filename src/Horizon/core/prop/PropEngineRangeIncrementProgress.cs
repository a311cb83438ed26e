/*
 * Shifts an EngineRange's aim by a fixed step when launched. Then, on every module update, it
 * pushes the range's progress toward that new target with an instant, lerp or constant-speed
 * transfer. The module counts as done once the range's aim matches the stored target.
 */
using UnityEngine;
using UnityEngine.Events;

public class PropEngineRangeIncrementProgress : PropModule
{
    [ComponentNamePickerAttribute(typeof(EngineRange))]
    public string engineRangeName;
    public EngineRange engineRange;
    [Range(-1, 1)]
    public float incrementValue;
    public eTransfertType transfertType;

    /// <summary>
    /// Target aim computed at launch, always within 0–1.
    /// </summary>
    float engineRangeAimTarget = 1;

    //lerp
    public float transfertPower = 8f;
    public float thresholdLerpTransfertEnd = 0.01f;

    public override string getSummary()
    {
        return "Incrémente la valeur d'un EngineRange";
    }

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        if (!string.IsNullOrEmpty(engineRangeName))
        {
            engineRange = getPropBaseComponent<EngineRange>(engineRangeName);
        }
    }

    protected override void launch()
    {
        base.launch();
        // The target is clamped to 0–1, so an aim of 0.8 with an increment of 0.5 gives 1, not
        // 1.3.
        engineRangeAimTarget = Mathf.Clamp01(engineRange.getAim() + incrementValue);

	}

	protected override bool check()
    {
        return Mathf.Approximately(engineRange.getAim(), engineRangeAimTarget);
    }

    protected override void updateModule()
    {
        base.updateModule();
        switch (transfertType)
        {
            case eTransfertType.Instant:
                engineRange.setProgress(engineRangeAimTarget, false);
                break;

            case eTransfertType.Lerp:
                // With transfertPower 8 and a 0.016 s frame, each update covers 12.8% of the
                // remaining gap, so the gap only shrinks geometrically; the threshold check below
                // snaps to the target to finish.
                engineRange.setProgress(Mathf.Lerp(engineRange.getAim(), engineRangeAimTarget,GameTime.deltaTime * transfertPower), false);
                if (Mathf.Abs(engineRange.getAim() - engineRangeAimTarget) < thresholdLerpTransfertEnd)
                {
                    engineRange.setProgress(engineRangeAimTarget, false);
                }
                break;

            case eTransfertType.MoveToward:
                // Moves at most transfertPower units per second, so the default of 8 crosses the
                // whole 0–1 range in an eighth of a second.
                engineRange.setProgress(Mathf.MoveTowards(engineRange.getAim(), engineRangeAimTarget, GameTime.deltaTime * transfertPower), false);
                break;

            default:
                Debug.LogWarning("Type de Transfert (" + transfertType + ") pas implémenté dans " + GetType().Name, gameObject);
                break;
        }
    }
}
