/*
 * Moves an InteractorPathDrag's progress to a fixed point index chosen in the inspector, using
 * instant, lerp, constant-speed or accelerating transfers. The target ratio is computed once
 * during setup, so changing targetIndex afterwards has no effect until setup runs again. launch
 * only resets the acceleration.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class PropPathDragSetProgressOnPoint : PropModule
{
    [ComponentNamePickerAttribute(typeof(InteractorPathDrag))]
    public string pathName;
    public InteractorPathDrag path;
    public int targetIndex;
    float rangeValueTarget;

    public eTransfertType transitionType;
    float transfertAcceleration;

    public float transitionSpeed = 1;

    public override string getSummary()
    {
        return "Place the range of a path drag on the target point";
    }

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        if (!string.IsNullOrEmpty(pathName)
            && path == null)
        {
            path = getPropBaseComponent<InteractorPathDrag>(pathName);
        }

        // An out-of-range index is only logged; setup still goes on to ask the path for that
        // index's ratio.
        if (targetIndex >= path.pts.Length || targetIndex < 0)
        {
            Debug.LogError("The target path has " + path.pts.Length + "points, you can't go to index " + targetIndex, gameObject);
        }

        // Unlike the next-point variant, the ratio is not clamped to 0–1 here.
        rangeValueTarget = path.getIndexRatio(targetIndex);
    }

    protected override void launch()
    {
        base.launch();
        transfertAcceleration = 0;
    }

    protected override bool check()
    {
        switch (transitionType)
        {
            case eTransfertType.Instant:
                // Instant sets the target and completes within the same check.
                path.setProgress(rangeValueTarget, true);
                return true;

            case eTransfertType.Lerp:
                if (Mathf.Abs(((path.getProgress()) - ((rangeValueTarget)))) < 0.01f)
                {
                    path.setProgress(rangeValueTarget, true);
                    return true;
                }
                else
                {
                    path.setProgress(Mathf.Lerp(path.getProgress(), rangeValueTarget, GameTime.deltaTime * transitionSpeed), false);
                    return false;
                }

            case eTransfertType.MoveToward:
                // MoveTowards never overshoots, so progress ends exactly on the target and the
                // approximate comparison then passes.
                path.setProgress(Mathf.MoveTowards(path.getProgress(), rangeValueTarget, GameTime.deltaTime * transitionSpeed), false);
                return Mathf.Approximately(path.getProgress(), rangeValueTarget);

            case eTransfertType.Accelerate:
                // Step size grows by transitionSpeed per second since launch, for a ramped move.
                transfertAcceleration += GameTime.deltaTime * transitionSpeed;
                path.setProgress(Mathf.MoveTowards(path.getProgress(), rangeValueTarget, GameTime.deltaTime * transfertAcceleration), false);
                return Mathf.Approximately(path.getProgress(), rangeValueTarget);
        }

        Debug.LogWarning("Type de Transfert (" + transitionType + ") pas implémenté dans " + GetType().Name, gameObject);
        return false;
    }
}
