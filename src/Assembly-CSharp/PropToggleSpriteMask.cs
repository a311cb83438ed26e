/*
 * Enables or disables every SpriteMask found on a target and its unfiltered descendants. Setup
 * resolves the target once, by name through PropBase or else the prop's parent, and caches the
 * masks. Launch sets each mask to active and logs a warning for any that has been destroyed since
 * setup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropToggleSpriteMask : PropModule
{
    [ComponentNamePicker(typeof(Transform), true)]
    public string targetName;
    public Transform target;
    public Transform[] filter;
    private SpriteMask[] masks;
    public bool active = true;
    public override string getSummary()
    {
        return "active des sprites masks";
    }

    protected override void launch()
    {
        base.launch();
        for (int i = 0; i < masks.Length; i++)
        {
            if (this.masks[i] == null)
            {
                Debug.LogWarning("some mask is null on " + name, this.gameObject);
            }
            else
            {
                this.masks[i].enabled = active;
            }
        }
    }

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        if (string.IsNullOrEmpty(this.targetName) == false)
        {
            // The name lookup wins over the serialized target; a null result drops through to the
            // parent fallback.
            this.target = PropBase.getPropBaseComponent<Transform>(this, this.targetName);
        }

        if (this.target == null)
        {
            this.target = this.transform.parent; // create from prop parent
        }

        // Despite its name, the walk returns transforms. SpriteMask components are picked from
        // them next, skipping transforms that have none.
        Transform[] res = getFilteredRenders(this.target, this.filter);

        List<SpriteMask> finalResult = new List<SpriteMask>();
        for (int i = 0; i < res.Length; i++)
        {
            SpriteMask r = res[i].GetComponent<SpriteMask>();
            if (r != null) finalResult.Add(r);
        }
        this.masks = finalResult.ToArray();
    }

    /// <summary>
    /// Returns carry, then each child's subtree in order, omitting children listed in filter. With
    /// an empty filter it lists the whole hierarchy.
    /// </summary>
    protected Transform[] getFilteredRenders(Transform carry, Transform[] filter)
    {
        List<Transform> res = new List<Transform>();
        res.Add(carry);

        foreach (Transform tr in carry)
        {
            bool isFiltered = false;
            for (int j = 0; j < filter.Length; j++)
            {
                if (tr == filter[j]) isFiltered = true;
            }

            if (isFiltered == false)
            {
                // recurse the governer
                res.AddRange(getFilteredRenders(tr, filter));
            }
        }

        return res.ToArray();
    }

}
