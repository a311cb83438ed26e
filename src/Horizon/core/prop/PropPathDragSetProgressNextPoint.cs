/*
 * On launch, picks the path point next to the one nearest the drag's current progress, moving
 * forward or backward according to a direction range. Each check then moves the path's progress
 * toward that point with the chosen transfer. The target is fixed at launch, so later changes to
 * the direction range only take effect on the next launch.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class PropPathDragSetProgressNextPoint : PropModule
{
    [ComponentNamePickerAttribute(typeof(InteractorPathDrag))]
    public string pathName;
    public InteractorPathDrag path;

    [Tooltip("Value on range : \n  0 : previous point\n  1 : next point")]
    public EngineRange direction;
    int targetIndex;
    float rangeValueTarget;

    public eTransfertType transitionType;
    float transfertAcceleration;

    public float transitionSpeed = 1;

    public override string getSummary()
    {
        return "Place the range of a path drag on the next or previous point, depending of the value of an engineRange";
    }

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        if (!string.IsNullOrEmpty(pathName)
            && path == null)
        {
            path = getPropBaseComponent<InteractorPathDrag>(pathName);
        }
    }

    protected override void launch()
    {
        base.launch();
        transfertAcceleration = 0;
        int currentIndex = path.getNearestIndex(path.getProgress());
        // Direction progress above 0.5 steps to the next index and below 0.5 to the previous one;
        // exactly 0.5 also steps forward because Mathf.Sign(0) is 1. With nearest index 2 and
        // direction 0.2, the target is 1. Steps past either end are clamped, so at the last point
        // a forward step stays put.
        targetIndex = (int)Mathf.Clamp(currentIndex + Mathf.Sign(direction.getProgress() - 0.5f), 0, path.pts.Length - 1);
        // The point's ratio is clamped to 0–1 before it is used as the progress target.
        rangeValueTarget = Mathf.Clamp01(path.getIndexRatio(targetIndex));
    }

    protected override bool check()
    {
        switch (transitionType)
        {
            case eTransfertType.Instant:
                path.setProgress(rangeValueTarget, true);
                return true;

            case eTransfertType.Lerp:
                // Lerp never lands exactly, so progress is snapped to the target once within 0.01.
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
                path.setProgress(Mathf.MoveTowards(path.getProgress(), rangeValueTarget, GameTime.deltaTime * transitionSpeed), false);
                return Mathf.Approximately(path.getProgress(), rangeValueTarget);

            case eTransfertType.Accelerate:
                // The step size grows with every call, so the move starts slowly and speeds up.
                transfertAcceleration += GameTime.deltaTime * transitionSpeed;
                path.setProgress(Mathf.MoveTowards(path.getProgress(), rangeValueTarget, GameTime.deltaTime * transfertAcceleration), false);
                return Mathf.Approximately(path.getProgress(), rangeValueTarget);
        }

        Debug.LogWarning("Type de Transfert (" + transitionType + ") pas implémenté dans " + GetType().Name, gameObject);
        return false;
    }
}
