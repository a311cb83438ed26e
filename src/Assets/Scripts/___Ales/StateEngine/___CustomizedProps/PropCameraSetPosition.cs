/*
 * Places the main camera instantly on a Transform through CameraBase, using the inspector target
 * unless a name is given.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// positione la Camera instantanement sur le Transform targetName
/// </summary>
public class PropCameraSetPosition : PropModule
{
    [ComponentNamePicker(typeof(Transform), true)]
    public string targetName;
    public Transform target;

    public override string getSummary()
    {
        return "Positione la Camera sur le Transform target";
    }

    protected override void launch()
    {
        base.launch();

        // A non-empty name is resolved again on each launch and replaces the assigned target.
        if (!string.IsNullOrEmpty(targetName))
        {
            target = PropBase.getPropBaseComponent<Transform>(this, targetName);
        }

        CameraBase.get().setCameraPosition(target.position);
    }
}
