using UnityEngine;

/// <summary>
/// Makes a copy of a reference prop under itself, then lets the subclass customise the copy
/// </summary>
public class MachinePropCopy : MonoBehaviour
{
    public PropBase propRef;
    protected PropBase instanceCopy;

    void Awake()
    {
        if (propRef == null)
        {
            Debug.LogError("MachinePropCopy " + name + " has no prop to copy", gameObject);
            return;
        }
        instanceCopy = Instantiate(propRef, transform);
        instanceCopy.name = propRef.name;
        instanceCopy.transform.localPosition = Vector3.zero;
        instanceCopy.gameObject.SetActive(true);
        process();
    }

    protected virtual void process()
    {
    }
}
