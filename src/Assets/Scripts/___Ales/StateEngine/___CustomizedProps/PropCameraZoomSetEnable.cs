using UnityEngine;

/// <summary>
/// De/active le script cameraZoom qui contrôle le niveau de zoom de la Camera Principale
/// </summary>
public class PropCameraZoomSetEnable : PropModule
{

    public CameraZoom cameraZoom;
    public bool enable = true;

    public override string getSummary()
    {
        return "Active CameraZoom, qui contrôle le niveau de zoom de la Caméra";
    }

    protected override void launch()
    {
        base.launch();
        // Applies the enable flag on every launch; cameraZoom must be assigned in the inspector.
        cameraZoom.setCameraZoomEnable(enable);
    }
}
