/*
 * Picks one random look: at build it collects the direct children whose names contain "slot-", and
 * setup shows exactly one of their sprites.
 */
using System.Collections.Generic;
using UnityEngine;

public class Muqueuse : EngineObject
{
    private SpriteRenderer[] slots;

    protected override void build()
    {
        base.build();

        List<SpriteRenderer> list = new List<SpriteRenderer>();
        foreach (Transform child in this.transform)
        {
            if (child.name.Contains("slot-"))
            {
                list.Add(child.GetComponent<SpriteRenderer>());
            }
        }

        slots = list.ToArray();
    }

    public void setup()
    {
        if (slots == null) return;
        if (slots.Length <= 0) return;
        // Integer Random.Range excludes the maximum, so three slots give 0, 1 or 2.
        int activatedIndex = Random.Range(0, slots.Length);

        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].enabled = i == activatedIndex;
        }
    }
}
