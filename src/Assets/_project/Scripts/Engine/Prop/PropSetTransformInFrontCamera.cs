/*
 * On launch, places a transform in front of the camera using `CameraBase`'s helper. The transform
 * defaults to this module's own.
 */
using UnityEngine;

public class PropSetTransformInFrontCamera : PropModule
{
    public Transform target = default;

    public override string getSummary() => "va mettre le target en face de la camera";

    public override void engineSetupComplete()
    {
        base.engineSetupComplete();
        if (target == default)
        {
            target = base.transform;
        }
    }

    protected override void launch()
    {
        base.launch();

        CameraBase.setupObjectInFrontOfCamera(target);
    }
}
