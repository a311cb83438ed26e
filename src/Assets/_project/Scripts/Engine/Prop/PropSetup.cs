/*
 * Records the owner prop's position and Euler rotation at build time, then restores them on every
 * launch, so relaunching resets the pose.
 */
using UnityEngine;

public class PropSetup : PropModule
{
    Vector3 initPosition = default;
    Vector3 initRotation = default;
    public override string getSummary() => "permet de reassigne la position et rotation de l'objet";

    protected override void build()
    {
        base.build();
        // `fetchOwner` is needed because `propParent` may not be set yet during build.
        fetchOwner();
        initPosition = propParent.transform.position;
        initRotation = propParent.transform.eulerAngles;
    }
    protected override void launch()
    {
        base.launch();
        if (propParent != null)
        {
            propParent.transform.position = initPosition;
            propParent.transform.eulerAngles = initRotation;
        }
    }
}
