/*
 * Runs the color fade on the sprite material's `_ColorSec` property instead of the renderer color.
 */
using UnityEngine;

public class PropSpriteLerpColorAdrenaline : PropSpriteLerpColor
{
    protected Material mat;

    public override string getSummary() => "lerp color animation of adrenaline bottle";

    protected override void setupColor()
    {
        if (mat == null)
        {
            // Caches the material before `base.setupColor` reads the start color through
            // `getCurrentColor`.
            mat = spriter.sharedMaterial;
        }
        base.setupColor();
    }

    protected override Color getCurrentColor() => mat.GetColor("_ColorSec");
    /// <summary>
    /// Writes to `sharedMaterial`, so every renderer using that material changes too.
    /// </summary>
    protected override void setCurrentColor(Color newColor) => mat.SetColor("_ColorSec", newColor);

    private void OnValidate()
    {
        if (spriter == null)
            return;
        // In the editor, shows the target color on the material as soon as values change or the
        // object is selected.
        mat = spriter.sharedMaterial;
        mat.SetColor("_ColorSec", target);
    }
    private void OnDrawGizmosSelected()
    {
        OnValidate();
    }

}
