/*
 * Applies one SpriteMaskInteraction mode to every SpriteRenderer on a target and its descendants,
 * so they draw only inside masks, only outside masks, or regardless of masks. Setup picks the
 * target, by name or else the prop's parent, and gathers SpriteRenderers from the unfiltered
 * hierarchy once. Launch writes MaskInteraction to each cached renderer.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropSpriteMaskInteraction: PropModule
{
    [ComponentNamePicker(typeof(Transform), true)]
    public string targetName;
    public Transform target;
    public Transform[] filter;

    protected SpriteRenderer[] renders;
    [Header("Parameters")]
    public SpriteMaskInteraction MaskInteraction = SpriteMaskInteraction.VisibleInsideMask;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        // si on demande l'init d'un autre objet
        if (string.IsNullOrEmpty(this.targetName) == false)
        {
            this.target = PropBase.getPropBaseComponent<Transform>(this, this.targetName);
        }

        if (this.target == null)
        {
            this.target = this.transform.parent; // create from prop parent
        }

        // 1 on recup tt les renders enfant
        Transform[] res = getFilteredRenders(this.target, this.filter);

        List<SpriteRenderer> finalResult = new List<SpriteRenderer>();
        for (int i = 0; i < res.Length; i++)
        {
            SpriteRenderer r = res[i].GetComponent<SpriteRenderer>();
            // Transforms without a SpriteRenderer are dropped here. renders may therefore end up
            // empty, and launch then changes nothing.
            if (r != null) finalResult.Add(r);
        }
        this.renders = finalResult.ToArray();

    }

    /// <summary>
    /// Pre-order walk. For example, filter [B] on T with children A and B yields T, then A and A's
    /// subtree; B's branch is cut off at the filtered child.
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

    protected override void launch()
    {
        base.launch();
        for (int i = 0; i < this.renders.Length; i++)
        {
            this.renders[i].maskInteraction = this.MaskInteraction;
        }

    }

    public override string getSummary()
    {
        return "Set the layer and order of a target";
    }
}
