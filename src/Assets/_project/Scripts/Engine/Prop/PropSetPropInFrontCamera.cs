/*
 * Places a named prop at the camera's x and y, `depth` units further along z than the camera.
 */
using UnityEngine;

public class PropSetPropInFrontCamera : PropModule
{
    [PropNamePicker()]
    public string propName = default;
    protected PropBase propRef;
    public float depth = 0.5f;

    public override string getSummary() => "va mettre le prop enfant en face de l'objet en param";

    public override void engineSetupComplete()
    {
        base.engineSetupComplete();
        // Resolved after engine setup completes, which is later than `setup`.
        propRef = PropBase.getPropByName(propName);
    }

    protected override void launch()
    {
        base.launch();
        CameraBase cam = CameraBase.get();
        Vector3 position = cam.transform.position;
        // For example, a camera at z -10 with depth 0.5 puts the prop at z -9.5.
        position.z = cam.transform.position.z + depth;
        propRef.transform.position = position;
    }
}
