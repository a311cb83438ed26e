/*
 * Drives an EngineRange from its current progress to a fixed target, one step per check call,
 * using instant, lerp, constant-speed, accelerating or curve-shaped transitions. launch must run
 * before check, because it resets the shared acceleration value and records the starting progress
 * that curve mode interpolates from. check returns true on the call where the target is reached,
 * which finishes the module.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public class PropEngineRangeSetProgress : PropModule
{
    [ComponentNamePickerAttribute(typeof(EngineRange))]
    public string engineName;
    public EngineRange engineRange;
    [Range(0, 1)]
    public float rangeValueTarget = 0;

    public eTransfertType transitionType;
    /// <summary>
    /// Speed in Accelerate mode, or normalized 0–1 time in Curve mode; reset to 0 on each launch.
    /// </summary>
    float transfertAcceleration;

    [Tooltip("0 : origine du range\n1 : destination\nl'intervale 0-1 egale l'écart entre la destination et l'origine")]
    public AnimationCurve transitionCurve;
    protected float originalValue;

    public float transitionSpeed = 1;

    public override string getSummary()
    {
        return "Dicte la valeur d'un EngineRange.";
    }

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        if (!string.IsNullOrEmpty(engineName))
        {
            engineRange = getPropBaseComponent<EngineRange>(engineName);
        }

        // A missing range is only logged here; setup carries on.
        if (engineRange == null)
        {
            Debug.LogError("no engine range ?", gameObject);
        }
    }

    protected override void launch()
    {
        base.launch();
        transfertAcceleration = 0;
        originalValue = engineRange.getProgress();
    }

    protected override bool check()
    {
        switch (transitionType)
        {
            case eTransfertType.Instant:
                engineRange.setProgress(rangeValueTarget, true);
                return true;

            case eTransfertType.Lerp:

                // Lerp only approaches the target asymptotically, so within 0.01 it snaps to the
                // target and reports completion.
                if (Mathf.Abs(((engineRange.getProgress()) - ((rangeValueTarget)))) < 0.01f)
                {
                    engineRange.setProgress(rangeValueTarget, true);
                    return true;
                }
                else
                {
                    // Each call closes deltaTime × transitionSpeed of the remaining gap, for
                    // example 1.6% per 0.016 s frame at speed 1.
                    engineRange.setProgress(Mathf.Lerp(engineRange.getProgress(), rangeValueTarget, GameTime.deltaTime * transitionSpeed), false);
                    return false;
                }

            case eTransfertType.MoveToward:
                engineRange.setProgress(Mathf.MoveTowards(engineRange.getProgress(), rangeValueTarget, GameTime.deltaTime * transitionSpeed), false);
                return Mathf.Approximately(engineRange.getProgress(), rangeValueTarget);

            case eTransfertType.Accelerate:
                // Speed grows by transitionSpeed per second, so after t seconds the range moves at
                // about transitionSpeed × t units per second.
                transfertAcceleration += GameTime.deltaTime * transitionSpeed;
                engineRange.setProgress(Mathf.MoveTowards(engineRange.getProgress(), rangeValueTarget, GameTime.deltaTime * transfertAcceleration), false);
                return Mathf.Approximately(engineRange.getProgress(), rangeValueTarget);

            case eTransfertType.Curve:
                // The curve parameter runs from 0 to 1 at transitionSpeed per second, so at speed
                // 1 the transition lasts one second of game time.
                transfertAcceleration = Mathf.MoveTowards(transfertAcceleration, 1, GameTime.deltaTime * transitionSpeed);
                // A curve value of 0.5 with originalValue 0.2 and target 1 gives a progress of
                // 0.6.
                float curveValue = transitionCurve.Evaluate(transfertAcceleration).Remap(0, 1, originalValue, rangeValueTarget);
                engineRange.setProgress(curveValue, false);
                return transfertAcceleration >= 1;
        }

        // Reached only for transfer types with no case above; the module then never completes.
        Debug.LogWarning("Type de Transfert (" + transitionType + ") pas implémenté dans " + GetType().Name, gameObject);
        return false;
    }

    // --------------- debug -------------------

    public override string toString()
    {
        base.toString();
        if (engineRange != null)
        {
            info += "\n range value : " + engineRange.getProgress();
            info += "\n target value : " + rangeValueTarget;
        }
        else
        {
            info += "\n no engine range";
        }
        return info;

    }
}
