/*
 * Prop module that, when launched, shows or hides the tiles of one assigned Tiler according to
 * activate. When no tiler is set, it logs a message instead.
 */
using UnityEngine;
public class PropTilerActivate : PropModule
{
    // ----------------------------------------------------------------------
    [SerializeField]
    private Tiler tiler;
    // ----------------------------------------------------------------------
    [SerializeField]
    private bool activate;
    // ----------------------------------------------------------------------
    public override string getSummary()
    // ----------------------------------------------------------------------
    {
        return "permet d activer ou desactiver un tiler";
    }
    // ----------------------------------------------------------------------
    protected override void launch()
    // ----------------------------------------------------------------------
    {
        base.launch();
        if (this.tiler != null)
        {
            // The flag is applied as given on every launch, so false hides the tiles rather than
            // toggling them.
            this.tiler.setTilesVisibility(activate);
        }
        else
        {
            Debug.Log(this + "  doesn't have a tiler set in the parameters", this.gameObject);
        }
    }


}
