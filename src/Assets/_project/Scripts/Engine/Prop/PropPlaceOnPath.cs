/*
 * Places a target transform at the point of an `InteractorPathDrag` path that matches an
 * `EngineRange`'s progress. The target is placed once, on each launch.
 */
using UnityEngine;

public class PropPlaceOnPath : PropModule
{
    [ComponentNamePicker(typeof(InteractorPathDrag), true)]
    public string pathName;
    public InteractorPathDrag path;
    public EngineRange positionOnPath;

    [ComponentNamePicker(typeof(Transform), true)]
    public string targetName;
    public Transform target;

    public override void setup()
    {
        base.setup();
        // Name lookups only fill references left empty, so a reference assigned in the inspector
        // takes priority.
        if (!string.IsNullOrEmpty(pathName) && path == null)
        {
            path = PropBase.getPropBaseComponent<InteractorPathDrag>(this, pathName);
        }
        if (!string.IsNullOrEmpty(targetName) && target == null)
        {
            target = PropBase.getPropBaseComponent<Transform>(this, targetName);
        }
    }

    protected override void launch()
    {
        base.launch();
        // The range's progress is the path parameter handed to `getPosition`.
        target.position = path.getPosition(positionOnPath.getProgress());
    }

    public override string getSummary() => "place the target on the pathDrag";

}
