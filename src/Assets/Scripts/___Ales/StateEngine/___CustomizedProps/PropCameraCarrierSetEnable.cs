using UnityEngine;

/// <summary>
/// de/active le script CameraCarrier qui contrôle la position de la caméra principale
/// </summary>
public class PropCameraCarrierSetEnable : PropModule
{

    public CameraCarrier cameraCarrier;
    public bool enable = true;

    public override string getSummary()
    {
        return "De/active un CameraCarrier (contrôle la position de la Camera principal)";
    }

    protected override void launch()
    {
        base.launch();
        // Applies the enable flag on every launch; cameraCarrier must be assigned or the call
        // throws.
        cameraCarrier.setCameraCarrierEnabled(enable);
    }
}
