/*
 * Plays frame-by-frame sprite animations on a SpriteRenderer. Once engine setup completes it
 * selects the first entry of anims. Each engine update accumulates GameTime.deltaTime, and when a
 * frame's length is reached it moves the renderer to the next sprite. Animations do not loop:
 * after the last frame the timer is left at or past frameLength and stops advancing.
 */
using UnityEngine;

public class AnimationSprite : EngineObject
{
    [System.Serializable]
    public class AnimationInfo
    {
        public Sprite[] frames;
        public string name = string.Empty;
        public float frameLength = 1;
    }

    protected override void build()
    {
        base.build();
        _render = GetComponent<SpriteRenderer>();
    }
    public AnimationInfo[] anims;
    private SpriteRenderer _render;

    public AnimationInfo current;
    
    float timer = 0;

    public override void engineSetupComplete()
    {
        base.engineSetupComplete();
        if (anims.Length > 0)
        {
            swapAnimation(anims[0].name);
        }
    }

    protected override void updateEngine()
    {
        base.updateEngine();
        if (current == null)
        {
            return;
        }
        if (timer < current.frameLength)
        {
            timer += GameTime.deltaTime;
            if (timer >= current.frameLength)
            {
                nextFrame();
            }
            
        }
    }

    private AnimationInfo getAnimation(string animName)
    {
        for (int i = 0; i < anims.Length; i++)
        {
            if (anims[i].name == animName)
            {
                return anims[i];
            }
        }
        return null;
    }

    public void swapAnimation(string animName)
    {
        if (animName.Length <= 0) return;
        // An unknown name leaves current null, which stops updates; an empty name is ignored and
        // keeps the current animation.
        current = getAnimation(animName);
        timer = 0;
    }

    void nextFrame()
    {
        // Finds the index of the sprite currently shown. If it is not in this animation, idx stays
        // -1 and becomes 0, so a newly swapped animation starts at its first frame after one
        // frameLength.
        int idx = -1;
        for(int i=0; i < current.frames.Length; i++)
        {
            if(_render.sprite == current.frames[i])
            {
                idx = i;
            }
        }
        idx++;
        setupFrame(idx);
    }

    void setupFrame(int idx)
    {
        if (current == null)
        {
            return;
        }
        // Past the last frame the timer is not reset, so updateEngine stops stepping and the last
        // frame stays on screen.
        if(current.frames.Length <= idx)
            return;

        _render.sprite = current.frames[idx];
        timer = 0f;
    }
}
