/*
 * Settings window that edits the momentum boost and brake factors of the main camera's
 * CameraDragZone through sliders ranging from 0.1 to 10.
 */
using UnityEngine;

public class DebugCameraSettings : DebugWindowSettings
{
    CameraDragZone drag;

    protected override void Start()
    {
        base.Start();

        windowName = "DebugCameraSettings";
    }

    protected override void fetchTarget()
    {
        if (Camera.main != null)
        {
            // When there is no main camera, target keeps its previous value.
            target = Camera.main.GetComponent<CameraDragZone>();
        }

        drag = target as CameraDragZone;

        base.fetchTarget();
    }

    protected override void draw(int winId)
    {
        base.draw(winId);
        // drag is cast from the same target, so this single check also covers it.
        if (target == null) return;

        drag.momentumBoostFactor = drawSlider("momentumBoostFactor", drag.momentumBoostFactor, .1f, 10f);
        drag.momentumBrakeFactor = drawSlider("momentumBrakeFactor", drag.momentumBrakeFactor, .1f, 10f);
    }
}
