/*
 * Tilts a target from an `InteractorRotation` input while it is touched. Each frame, the target is
 * also eased back toward its rest local rotation.
 */
using UnityEngine;

public class PropRotationLiquid : PropModule
{
    public Transform target = default;
    public InteractorRotation input = default;

    private float _prevAngle;
    private float _amp;

    public float injectionSpeedFactor = 10;
    public float goBackSpeedFactor = 10;

    public override string getSummary() => "permet d'animer un liquide dans une sphère en fonction d'un input de rotation";

    protected override void launch()
    {
        base.launch();
        _prevAngle = input.getAngle();
    }

    protected override bool check() => false;

    protected override void updateModule()
    {
        base.updateModule();
        if (input.isTouching())
        {
            float wantedAngle = input.getAngle();
            // Only the change since the last touched frame is applied, scaled by
            // `injectionSpeedFactor` and frame time.
            if (wantedAngle != _prevAngle)
            {
                float curDelta = wantedAngle - _prevAngle;
                _amp += curDelta * injectionSpeedFactor;
                target.Rotate(Vector3.forward, curDelta * injectionSpeedFactor * GameTime.deltaTime);
                _prevAngle = wantedAngle;
            }
        }
        updateGoBack();
    }

    protected void updateGoBack()
    {
        float rotationAngle = Quaternion.Angle(target.localRotation, Quaternion.identity);
        // Return speed scales with tilt: 0.5× the factor at 0°, rising to 10× at 90° or more
        // (`InverseLerp` clamps). For example, 45° with factor 10 gives 52.5°/s.
        float speed = Mathf.Lerp(0.5f, 10, Mathf.InverseLerp(0, 90, rotationAngle)) * goBackSpeedFactor;
        target.localRotation = Quaternion.RotateTowards(target.localRotation, Quaternion.identity, GameTime.deltaTime * speed);
    }
}
