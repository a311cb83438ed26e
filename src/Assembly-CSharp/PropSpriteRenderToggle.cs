/*
 * Toggles the enabled flag of every SpriteRenderer under a target hierarchy. Setup finds the
 * target once, by name through PropBase or else the prop's parent, and caches the SpriteRenderers
 * on it and its unfiltered descendants. Each launch then sets them all to visibility, and warns
 * instead of failing on entries destroyed since setup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropSpriteRenderToggle : PropModule
{
    [ComponentNamePicker(typeof(Transform), true)]
    public string targetName;
    public Transform target;
    public Transform[] filter;
    protected SpriteRenderer[] renders;

	public bool visibility = true;
	public override string getSummary()
	{
		return "permet de changer la visibilite des sprite renderers d'un objet et de ses enfants";
	}

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        // si on demande l'init d'un autre objet
        if (string.IsNullOrEmpty(this.targetName) == false)
        {
            // A set name takes precedence over the serialized target. A failed lookup leaves null,
            // which the next step replaces with the parent.
            this.target = PropBase.getPropBaseComponent<Transform>(this, this.targetName);
        }

        if (this.target == null)
        {
            this.target = this.transform.parent; // create from prop parent
        }

        // filtrage d'une transform
        Transform[] res = getFilteredRenders(this.target, this.filter);

        List<SpriteRenderer> finalResult = new List<SpriteRenderer>();
        for (int i = 0; i < res.Length; i++)
        {
            SpriteRenderer r = res[i].GetComponent<SpriteRenderer>();
            if (r != null) finalResult.Add(r);
        }
        this.renders = finalResult.ToArray();

    }

    /// <summary>
    /// Collects carry plus all its descendants, depth-first, excluding any child that appears in
    /// filter and everything beneath it. The root is kept whether or not it is in filter.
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
            // Unity's overloaded null test also catches renderers destroyed after setup, so those
            // are reported rather than thrown on.
            if (this.renders[i] == null)
            {
                Debug.LogWarning("some render is null on " + name, this.gameObject);
            }
            else
            {
                this.renders[i].enabled = visibility;
            }
        }
	}
	
}
