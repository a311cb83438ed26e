/*
 * Holds a list that pairs a 2D collider with a prop name and a state name.
 */
using UnityEngine;

public class PropInputColliderToState : PropModule 
{
    [System.Serializable] 
    public struct ColliderToState 
    {
        public Collider2D collider;
        [PropNamePicker()] public string propName;
        public string stateName;
    }
    public ColliderToState[] targets;

    public PropInputColliderToState() { }
    public override string getSummary() { return "reagir a une liste de collider pour appeller des states"; }
}
