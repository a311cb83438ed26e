/*
 * Settings window that displays the range progress of a drag interactor. Its target falls back to
 * the InteractorDrag on the same GameObject when the base class provides none.
 */
using UnityEngine;

public class DebugSettingsDrag : DebugWindowSettings
{
    InteractorDrag elmt;

    protected override void Start()
    {
        base.Start();

        windowName = "drag-" + name;
        // Height is fixed at 100 to fit the single label.
        windowHeight = 100f;
    }

    protected override void fetchTarget()
    {
        base.fetchTarget();

        if (target == null)
        {
            target = gameObject.GetComponent<InteractorDrag>();
            if (target == null) Debug.LogError("no interactor InteractorFlick component attached");
        }

        elmt = target as InteractorDrag;
    }

    protected override void draw(int winId)
    {
        base.draw(winId);
        if (target == null) return;

        drawLabel("range progress = " + elmt.getProgress());
    }
}
