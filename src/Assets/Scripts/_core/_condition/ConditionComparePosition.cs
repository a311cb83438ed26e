/*
 * Reads the world x or y of targetToCompare and tests it against targetComparaison with
 * MathTools.comparisonCheck, scoring 1 on pass and 0 otherwise.
 */
using UnityEngine;

public class ConditionComparePosition : Condition
{
    public enum e2DAxe
    {
        Horizontal,
        Vertical

    };
    public e2DAxe Axe = e2DAxe.Horizontal;

    public MathTools.eComparisonType compareType;
    public float targetComparaison;

    public Transform targetToCompare;


    public override float checkCondition()
    {

        float positionToCheck = (Axe == e2DAxe.Horizontal) ? targetToCompare.position.x : targetToCompare.position.y;

        return (MathTools.comparisonCheck(positionToCheck, compareType, targetComparaison) ? CONDITION_COMPLETE : CONDITION_UNCOMPLETE);
    }
}
