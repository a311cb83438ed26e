using UnityEngine;

public class PropRotateLoop : PropRotation
{
    [SerializeField] private bool loop = default;
    private bool reachedEnd = default;
    [SerializeField] float speed = default;

    protected override void launch()
    {
        base.launch();
        if (target == null)
        {
            target = propParent.transform;
        }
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
    }
}
