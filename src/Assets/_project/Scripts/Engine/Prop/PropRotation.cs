/*
 * Sets a transform's rotation to `rotation` degrees about the owner prop's forward axis. It does
 * this on launch and also while selected in the editor, through gizmo drawing, which gives a live
 * preview.
 */
using UnityEngine;

public class PropRotation : PropModule
{
    [SerializeField] protected Transform target;

    public float rotation = default;

    public override string getSummary() => "permet de donner une rotation a un prop";

    protected override void launch()
    {
        base.launch();
        setupRotation();
    }

    protected void setupRotation()
    {
        if (target == null)
        {
            // `fetchOwner` runs before `propParent` is read, which also covers editor gizmo calls.
            fetchOwner();
            target = propParent.transform;
        }

        target.transform.rotation = Quaternion.AngleAxis(rotation, propParent.transform.forward);
    }

    protected override void drawGizmosSelected()
    {
        base.drawGizmosSelected();
        setupRotation();
    }
}
