/*
 * Base for a prop's visual symbol, which is switched on and off by enabling a renderer. build
 * grabs the PropBase and, through the overridable fetchRender, the Renderer on the same
 * GameObject, then hides the symbol so it starts invisible. show, hide and isVisible all act on
 * that one renderer, and subclasses override them to handle several.
 */
using UnityEngine;
public class PropSymbol : EngineObject
{
    protected Renderer _render;
    protected PropBase _prop;
    // ----------------------------------------------------------------------
    protected override void build()
    // ----------------------------------------------------------------------
    {
        base.build();
        this._prop = this.gameObject.GetComponent<PropBase>();
        this.fetchRender();
        this.hide();
    }
    // ----------------------------------------------------------------------
    public virtual void setup()
    // ----------------------------------------------------------------------
    { }
    // ----------------------------------------------------------------------
    protected virtual void fetchRender()
    // ----------------------------------------------------------------------
    {
        // Virtual so that subclasses can collect more renderers; the base keeps only the one on
        // this object.
        this._render = this.gameObject.GetComponent<Renderer>();
    }
    // ----------------------------------------------------------------------
    public virtual void loadSymbol()
    {
        // override this in child
    }
    // ----------------------------------------------------------------------
    public virtual void hide()
    // ----------------------------------------------------------------------
    {
        this._render.enabled = false;
    }
    // ----------------------------------------------------------------------
    public virtual void show()
    // ----------------------------------------------------------------------
    {
        this._render.enabled = true;
    }
    // ----------------------------------------------------------------------
    public virtual bool isVisible()
    // ----------------------------------------------------------------------
    {
        // A missing renderer counts as not visible.
        if(this._render == null)
        {
            return false;
        }
        return this._render.enabled;
    }
}
