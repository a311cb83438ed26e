/*
 * Sets a sprite's color to `target` on launch. The virtual color hooks let subclasses change where
 * the color lives or animate it.
 */
using UnityEngine;

public class PropSpriteSetColor : PropModule
{
    public SpriteRenderer spriter = default;
    public Color target;


    public override string getSummary() => "change sprite color";

    protected override void launch()
    {
        base.launch();
        setupColor();
    }

    protected virtual void setupColor() => setCurrentColor(target);
    
    protected virtual Color getCurrentColor() => spriter.color;
    protected virtual void setCurrentColor(Color newColor) => spriter.color = newColor  ;
}
