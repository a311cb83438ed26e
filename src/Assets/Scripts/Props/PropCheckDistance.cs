/*
 * Waits until the distance between two transforms, measured in the XY plane, meets a comparison
 * against the distance field.
 */
using UnityEngine;

public class PropCheckDistance : PropModule 
{
    public Transform origin;
    public Transform target;
    public MathTools.eComparisonType comparaisonType;
    public float distance = 0.5f;

    public PropCheckDistance() { }
    public override string getSummary() { return "tester si la distance est INF avant de continuer"; }
    protected override bool check()
    {
        // Vector2.Distance drops the z axis, so depth differences do not count.
        return MathTools.comparisonCheck(Vector2.Distance(origin.position, target.position), comparaisonType, distance);
    }
}
