/*
 * At launch, sets enabled on each SpriteRenderer in the assigned renders array to visibilityState,
 * which defaults to true. Entries are not null-checked.
 */
using UnityEngine;

public class PropSpritesVisibility : PropModule
{
    public override string getSummary()
    {
        return "change le enabled de sprite render";
    }

    protected override void launch()
    {
        base.launch();
        for (int i = 0; i < this.renders.Length; i++)
        {
            this.renders[i].enabled = this.visibilityState;
        }
    }

    public SpriteRenderer[] renders;

    public bool visibilityState = true;
}
