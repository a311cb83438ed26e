/*
 * Builds an endless horizontal strip of mucosa and geyser pieces that scrolls left. Pieces are
 * laid edge to edge from offset. Any piece whose x falls below -2 is moved to the end of the list
 * while offset grows by its width, so the remaining pieces keep their place.
 */
using System.Collections.Generic;
using UnityEngine;

public class MuqueuseGenerator : EngineObject
{
    public GameObject prefab_muqueuse;
    public GameObject prefab_geyser;

    float offset = 0;

    List<Transform> list = new List<Transform>();

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        generate();
    }

    protected void create()
    {
        // The prefab objects themselves head the list, followed by three pairs of instances, eight
        // pieces in all.
        list.Add(prefab_muqueuse.transform);
        list.Add(prefab_geyser.transform);


        GameObject instance = null;
        for (int i = 0; i < 3; i++)
        {
            instance = GameObject.Instantiate(prefab_muqueuse);
            list.Add(instance.transform);
            instance.transform.parent = this.transform;
            instance.name += i;

            instance = GameObject.Instantiate(prefab_geyser);
            list.Add(instance.transform);
            instance.transform.parent = this.transform;
            instance.name += i;
        }
    }

    [ContextMenu("generate")]
    public void generate()
    {
        // Creating only on an empty list lets the context-menu command relayout without
        // duplicating pieces.
        if (list.Count <= 0)
        {
            create();
        }

        updatePositions();
    }

    protected void updatePositions()
    {
        Transform previous;
        for (int i = 0; i < list.Count; i++)
        {
            float pX = offset;

            if (i > 0)
            {
                previous = list[i - 1];
                // Positions are centres, so each piece sits at the previous centre plus both
                // half-widths. For example, offset 0 and half-widths 1 and 0.5 put the first piece
                // at 1 and the second at 2.5.
                pX = previous.localPosition.x + previous.GetComponentInChildren<SpriteRenderer>().bounds.extents.x;
            }

            Transform current = list[i];

            float extend = current.GetComponentInChildren<SpriteRenderer>().bounds.extents.x;
            pX += extend;

            current.localPosition = new Vector2(pX, 0);
        }

        if (list.Count > 0)
        {
            int index = list.Count - 1;
            int safeValue = 10;
            Debug.Log("===");
            // Walks from the end of the list. After a recycle the index stays put to recheck the
            // piece that slid into it, and safeValue caps the walk at ten steps.
            for (; index >= 0 && safeValue > 0; safeValue--)
            {
                Transform tr = list[index];

                Debug.Log(index + " / " + list.Count + " (" + safeValue + ") , " + tr.name, tr.gameObject);

                if (tr.localPosition.x < -2)
                {
                    // Adding the full width moves the strip start to where the next piece began.
                    offset += 2 * tr.GetComponentInChildren<SpriteRenderer>().bounds.extents.x;
                    list.Remove(tr);
                    list.Add(tr);
                    continue;
                }
                else
                {
                    index--;
                }
            }

            if (safeValue <= 0)
            {
                Debug.LogError("SAFE");
            }
        }
    }

    protected override void updateEngine()
    {
        base.updateEngine();

        // Two units per second.
        offset -= GameTime.deltaTime * 2;
        updatePositions();
    }
}
