/*
 * Spins a transform around z at `speed` degrees per second after the base rotation is applied. It
 * completes after a full 360° unless `loop` keeps it going.
 */
using UnityEngine;

public class PropRotateLoop : PropRotation
{
    [SerializeField] private bool loop = default;
    private bool reachedEnd = default;
    private float turned;
    [SerializeField] float speed = default;

    protected override void launch()
    {
        base.launch();
        if (target == null)
        {
            target = propParent.transform;
        }
        turned = 0;
        reachedEnd = false;
    }

    protected override bool check()
    {
        if (loop) { return false; }
        return reachedEnd;
    }

    protected override void updateModule()
    {
        base.updateModule();
        Vector3 angle = target.eulerAngles;
        angle.z += Time.deltaTime * speed;
        target.eulerAngles = angle;
        // Counts absolute degrees, so a negative speed also finishes. For example, speed 90 ends
        // after 4 s.
        turned += Mathf.Abs(Time.deltaTime * speed);
        reachedEnd = turned >= 360f;
    }
}
