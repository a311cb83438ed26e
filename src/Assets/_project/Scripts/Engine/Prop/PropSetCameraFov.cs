/*
 * Transitions a camera's `orthographicSize` to `FOVValueTarget`. `launch` resets the transition
 * state and records the starting size. Each `check` call advances one step using the chosen
 * `eTransfertType` and returns true when done.
 */
using UnityEngine;

public class PropSetCameraFov : PropModule
{
    public Camera target = default;
    public float FOVValueTarget = default;
    public eTransfertType transitionType = default;
    private float transfertAcceleration = 0;
    [Tooltip("0 : origine du range\n1 : destination\nl'intervale 0-1 egale l'écart entre la destination et l'origine")]
    public AnimationCurve transitionCurve = default;
    public float transitionSpeed = 1;
    protected float originalValue = default;

    protected override void launch()
    {
        base.launch();
        transfertAcceleration = 0;
        // Captured here so the Curve mode can remap between the start and target sizes.
        originalValue = target.orthographicSize;
    }

    protected override bool check()
    {
        switch (transitionType)
        {
            case eTransfertType.Instant:
                target.orthographicSize = FOVValueTarget;
                return true;
            case eTransfertType.Lerp:
                // Exponential approach that snaps once within 0.01, since a lerp alone would never
                // land exactly.
                target.orthographicSize = Mathf.Lerp(target.orthographicSize, FOVValueTarget, GameTime.deltaTime * transitionSpeed);
                if (Mathf.Abs(target.orthographicSize - FOVValueTarget) < 0.01f) target.orthographicSize = FOVValueTarget;
                return Mathf.Approximately(target.orthographicSize, FOVValueTarget);
            case eTransfertType.MoveToward:
                // Constant rate of `transitionSpeed` units per second.
                target.orthographicSize = Mathf.MoveTowards(target.orthographicSize, FOVValueTarget, GameTime.deltaTime * transitionSpeed);
                return Mathf.Approximately(target.orthographicSize, FOVValueTarget);
            case eTransfertType.Accelerate:
                // The rate grows linearly: after t seconds it is `transitionSpeed`·t units per
                // second.
                transfertAcceleration += GameTime.deltaTime * transitionSpeed;
                target.orthographicSize = Mathf.MoveTowards(target.orthographicSize, FOVValueTarget, GameTime.deltaTime * transfertAcceleration);
                return Mathf.Approximately(target.orthographicSize, FOVValueTarget);
            case eTransfertType.Curve:
                // Normalized time goes from 0 to 1 at `transitionSpeed` per second. For example,
                // speed 0.5 finishes in 2 s.
                transfertAcceleration = Mathf.MoveTowards(transfertAcceleration, 1, GameTime.deltaTime * transitionSpeed);
                float value = intExtensions.Remap(transitionCurve.Evaluate(transfertAcceleration), 0, 1, originalValue, FOVValueTarget);
                target.orthographicSize = value;
                return transfertAcceleration >= 1;
        }
        // Any other enum value finishes immediately without changing the size.
        return true;
    }

    public override string getSummary() => "Set the orthographic size of a cemara";
}
