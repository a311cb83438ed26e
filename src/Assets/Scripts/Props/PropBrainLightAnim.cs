/*
 * Blinks a sprite's alpha in a loop of animLength seconds. Each launch call advances the timer by
 * one frame and fades the sprite in from 0 over alphaChangeDuration. It fades back out to 0 after
 * a cut point that the rythm range moves between half the loop and its end.
 */
using UnityEngine;

public class PropBrainLightAnim : PropModule
{
    [Tooltip("0 = 50/50 anim ~ 1 = 100/0 anim")]
    public EngineRange rythm;
    public EngineRange alphaRange;

    public float minAlpha = 0.7f;
    public float maxAlpha = 1f;
    public float animLength = 2f;
    public float alphaChangeDuration = 0.2f;

    public SpriteRenderer targetedSpriteRenderer;
    float timer;

    //-----------------------------------------------
    public PropBrainLightAnim() { }
    protected override void launch()
    {
        base.launch();

        // The peak alpha goes from minAlpha to maxAlpha with the alphaRange progress, e.g. 0 gives
        // 0.7 and 1 gives 1 with the defaults.
        float alpha = Mathf.Lerp(minAlpha, maxAlpha, alphaRange.getProgress());
        // With animLength 2, a rythm progress of 0 puts the cut at 1s, 0.5 puts it at 1.5s and 1
        // puts it at 2s, so the light stays on longer.
        float pointOfChange = Mathf.Lerp(animLength / 2, animLength, rythm.getProgress());

        timer += GameTime.deltaTime;
        if (timer >= animLength) timer = 0;
        if (timer > pointOfChange)
        {
            // Example: cut 1.5, duration 0.2, timer 1.6 gives t 0.5, so the alpha is half the
            // peak.
            float t = Mathf.InverseLerp(pointOfChange, pointOfChange + alphaChangeDuration, timer);
            float val = Mathf.Lerp(alpha, 0, t);
            // RGB is forced to white; only the alpha channel carries the animation.
            targetedSpriteRenderer.color = new Color(1, 1, 1, val);
        }
        else
        {
            float t = Mathf.InverseLerp(0, alphaChangeDuration, timer);
            float val = Mathf.Lerp(0, alpha, t);
            targetedSpriteRenderer.color = new Color(1, 1, 1, val);
        }

    }

    public override string getSummary()
    {
        return "Used for animating the brain in CC. The period the light is on will augment as the parameters engine gets closer to 1";
    }
}
