/*
 * Completes when origin and target are closer than distance in the XY plane. The z component is
 * dropped, so (0,0,5) to (0.6,0.8,0) measures exactly 1 and fails the default test. origin
 * defaults at launch to the parent prop's transform.
 */
using UnityEngine;

public class PropTransformDistance : PropModule
{
    public Transform origin;
    public Transform target;
    public float distance = 1;
    public override string getSummary()
    {
        return "att que la distance entre 2 transforms soit < au param distance. L'origin non ref == trnasform du PropBase parent";
    }
	protected override void launch()
	{
		base.launch();
		if (origin == null) origin = propParent.transform;
	}
	protected override bool check()
	{
		return Vector2.Distance(origin.position,target.position) < distance;
	}
}
