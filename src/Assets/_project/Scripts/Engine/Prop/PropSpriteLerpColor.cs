/*
 * Fades a sprite's color from its value at launch to `target`. Progress advances at `speed` per
 * second inside `check`.
 */
using UnityEngine;

public class PropSpriteLerpColor : PropSpriteSetColor
{
    protected Color origin;
    protected float progress = 0;

    public float speed = 1;

    public override string getSummary() => "lerp sprite color";

    protected override void setupColor()
    {
        // Overrides the base behaviour, which sets the color instantly, and captures the start
        // color instead.
        progress = 0;
        origin = getCurrentColor();
    }

    protected override Color getCurrentColor() => spriter.color;
    protected override void setCurrentColor(Color newColor) => spriter.color = newColor;

    protected override bool check()
    {
        if (progress < 1)
        {
            // For example, speed 2 completes the fade in 0.5 s. `Color.Lerp` clamps the final
            // overshoot.
            progress += Time.deltaTime * speed;
            setCurrentColor(Color.Lerp(origin, target, progress));
            return false;
        }
        return true;
    }
}
