/*
 * Sprite form of a prop symbol that treats a group of SpriteRenderers as one visual. fetchRender
 * puts the object's own renderer and the sprite renderers that ToolsComponent finds under this
 * transform into one array. show and hide switch every entry, getRenderByName looks one up by a
 * name fragment, and isVisible answers from a single renderer. The context menu entry refetches
 * the renderers and shows them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class PropSymbolSprite : PropSymbol
{
    private SpriteRenderer[] _renders;
    // ----------------------------------------------------------------------
    protected override void fetchRender()
    // ----------------------------------------------------------------------
    {
        base.fetchRender();
        List<SpriteRenderer> l_renders = new List<SpriteRenderer>();
        if(_render != null)
        {
            // The cast requires the Renderer found on this object to be a SpriteRenderer. Adding
            // it first makes it index 0 for getRender and isVisible.
            l_renders.Add((SpriteRenderer)_render);
        }

        // fetch renderes
        this._renders = ToolsComponent.fetchAllComponents<SpriteRenderer>(this.transform,-1, this.transform);
       
        // The object's own renderer stays first, followed by whatever ToolsComponent returned, so
        // one renderer here and two below give an array of three.
        l_renders.AddRange(this._renders);
        this._renders = l_renders.ToArray();
    }
    // ----------------------------------------------------------------------
    public SpriteRenderer[] getRenders()
    // ----------------------------------------------------------------------
    {
        return this._renders;
    }
    // ----------------------------------------------------------------------
    public SpriteRenderer getRender()
    // ----------------------------------------------------------------------
    {
        // Index 0 is the object's own renderer when there is one, otherwise the first one found
        // below. This needs a non-empty array.
        return this._renders[0];
    }
    // ----------------------------------------------------------------------
    public SpriteRenderer getRenderByName(string renderName)
    // ----------------------------------------------------------------------
    {
        if(this._renders == null)
        {
            Debug.LogError("_renders must not be null at this point (for " + name +")",this.gameObject);
            return null;
        }
        for (int i = 0; i < this._renders.Length; i++)
        {
            if(this._renders[i] == null)
            {
                Debug.LogError("render is null ?? for name : " + renderName, this.gameObject);
                continue;
            }
            // The first substring match in array order wins, so "arm" returns "arm_left" if it
            // comes before "arm_right". Null entries are logged and skipped, and no match returns
            // null.
            if(this._renders[i].name.Contains(renderName) == true)
            {
                return this._renders[i];
            }
        }

        return null;
    }
    // ----------------------------------------------------------------------
    public override void show()
        // ----------------------------------------------------------------------
    {
        for (int i = 0; i < this._renders.Length; i++)
        {

            this._renders[i].enabled = true;
        }
    }
    // ----------------------------------------------------------------------
    public override void hide()
    // ----------------------------------------------------------------------
    {
        if(this._renders == null)
        {
            Debug.LogError("SymbolSprite :: hide :: <b>" + name + "</b>, _renders[] is null, must exist (can be empty though)",this.gameObject);
            return;
        }
        for (int i = 0; i < this._renders.Length; i++)
        {

            this._renders[i].enabled = false;
        }
    }
    // ----------------------------------------------------------------------
    public override bool isVisible()
    // ----------------------------------------------------------------------
    {
        // The object's own renderer decides when present. Otherwise the first entry stands for the
        // whole group, and a missing or empty array means not visible.
        if(this._render != null)
        {
            return this._render.enabled;
        }
        if(this._renders == null)
        {
            return false;
        }
        if (this._renders.Length <= 0)
        {
            return false;
        }
        return this._renders[0].enabled;

    }
    //////////////////////
    #region USER OPTIONS
    //////////////////////
    [ContextMenu("show")]
    protected void context_show()
    {
        // Refetches first, so _renders is filled even if build has not run.
        this.fetchRender();
        this.show();
    }
    #endregion


}
