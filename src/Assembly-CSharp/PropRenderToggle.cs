/*
 * Shows or hides every Renderer found on a target transform and its descendants, except for
 * filtered branches. Setup runs once: it resolves the target, by name through PropBase or else the
 * prop's parent, walks that hierarchy and caches the Renderers it finds. Launch then sets each
 * cached renderer's enabled flag to visibility, and skips with a warning any renderer destroyed
 * since setup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropRenderToggle : PropModule
{
    [ComponentNamePicker(typeof(Transform), true)]
    public string targetName;
    public Transform target;
    public Transform[] filter;
    protected Renderer[] renders;

    public bool visibility = true;
    public override string getSummary()
    {
        return "setup la visibility de tout les <Renderer> d'un objet (+enfants)";
    }

    protected override void launch()
    {
        base.launch();
        for (int i = 0; i < renders.Length; i++)
        {
            if (renders[i] == null)
            {
                Debug.LogWarning("some render is null on " + name, this.gameObject);
            }
            else
            {
                renders[i].enabled = visibility;
            }
        }
    }

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        // A non-empty name overrides any directly assigned target. If the lookup returns null, the
        // parent fallback below takes over.
        if (string.IsNullOrEmpty(this.targetName) == false)
        {
            this.target = PropBase.getPropBaseComponent<Transform>(this, this.targetName);
        }

        if (this.target == null)
        {
            this.target = this.transform.parent; // create from prop parent
        }

        Transform[] res = getFilteredRenders(this.target, this.filter);

        List<Renderer> finalResult = new List<Renderer>();
        for (int i = 0; i < res.Length; i++)
        {
            Renderer r = res[i].GetComponent<Renderer>();
            if (r != null) finalResult.Add(r);
        }
        this.renders = finalResult.ToArray();
    }

    /// <summary>
    /// Depth-first walk that adds carry first, then each child's subtree unless that child is in
    /// filter. For example, T with children A (which has child A1) and B, with filter [B], gives
    /// [T, A, A1]. carry itself is always kept, even if it is listed in filter.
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
