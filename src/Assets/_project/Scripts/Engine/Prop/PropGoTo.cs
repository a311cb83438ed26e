/*
 * Moves a transform from the position it had at launch toward `targetPosition`. `updateModule`
 * first advances `_progress` through the virtual `updateProgress`, then places the transform with
 * a lerp. Subclasses change only how progress is computed. `check` reports completion once the
 * transform is within 0.01 units of the target.
 */
using UnityEngine;

public class PropGoTo : PropModule
{
    public Transform targetPosition = default;

    protected Transform targetToMove = default;
    protected Vector2 _initPosition = default;
    /// <summary>
    /// Lerp factor. `Vector3.Lerp` clamps it to 0..1, so values past 1 keep the transform on the
    /// target.
    /// </summary>
    protected float _progress = 0;

    public override string getSummary() => "permet a un transform d aller a un point donne en world pos en un temps donné";

    protected override bool check()
    {
        if (Vector3.Distance(targetToMove.position, targetPosition.position) < 0.01f)
        {
            return true;
        }
        return false;
    }

    protected override void launch()
    {
        base.launch();
        // When nothing is assigned, the prop's own transform is moved.
        if (targetToMove == null && propStateOwner != null)
        {
            targetToMove = propParent.transform;
        }
        if (targetToMove == null)
        {
            Debug.LogError("no target to move ?");
        }
        _initPosition = targetToMove.position;
        // Resetting progress here lets a relaunch replay the move from the new starting point.
        _progress = 0;
    }

    protected override void updateModule()
    {
        base.updateModule();
        updateProgress();
        updatePosition();
    }

    public virtual void updateProgress()
    {
        // Adds elapsed time directly, so the default move takes one second. For example, after
        // 0.25 s the transform is a quarter of the way there.
        _progress += GameTime.deltaTime;
    }

    protected void updatePosition()
    {
        targetToMove.position = Vector3.Lerp(_initPosition, targetPosition.position, _progress);
    }

    public override string toString()
    {
        // `base.toString()` fills `info`, and the lines below append to it.
        base.toString();
        info += "\n target pos " + targetPosition.position;
        if (targetToMove != null)
        {
            info += "\n (" + targetToMove.name + ") pos = " + targetToMove.position;
        }
        info += "\n " + _progress;
        return info;
    }
}
