/*
 * Drives a wave drawn by scrolling a texture: frequency is the material's horizontal texture
 * scale, amplitude the renderer's vertical local scale, sync the texture offset and speed the
 * scroll rate. Public setters take 0..1 progress values and map them through fixed ranges into
 * targets. updateEngine eases the real scale values toward those targets every frame and, once
 * callScrolling has been called, scrolls the offset through the overridable update_offset. Getters
 * map values back to 0..1, reading the eased amplitude and frequency but the target speed and
 * offset.
 */
using UnityEngine;

public abstract class MachineSoundWave : MachineLogic
{
    public MeshRenderer render;
    public Material mat;
    public float tSpeed = 0;
    public float offsetCurrent = 0;
    public float tOffset = 0;
    /// <summary>
    /// The x target is the texture frequency and the y target is the renderer amplitude.
    /// </summary>
    protected Vector2 tScale = Vector2.zero;

    protected bool scrolling = false;

    protected Vector2 speedRange = new Vector2(0.1f, 2f);
    protected Vector2 offsetRange = new Vector2(0f, 0.8f);
    protected Vector2 amplRange = new Vector2(0.3f, 2f);
    protected Vector2 freqRange = new Vector2(1f, 15f);

    /// <summary>
    /// Units per second at which scale values ease toward their targets.
    /// </summary>
    protected float matchingSpeed = 5;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        fetchRefs();
        tOffset = mat.mainTextureOffset.x;
        // Both targets start from the texture scale, so the amplitude target begins at the
        // texture's y scale, not at the renderer's.
        tScale = mat.mainTextureScale;
    }

    protected void fetchRefs()
    {
        if (mat == null)
        {
            render = GetComponentInChildren<MeshRenderer>();
            // Renderer.material hands back a per-renderer instance, so texture changes stay local
            // to this wave.
            mat = render.material;
        }
    }

    public void setupVisual(Texture newTex)
    {
        fetchRefs();
        mat.mainTexture = newTex;
    }

    public void copyWave(MachineSoundWave other)
    {
        updateWaveParam(other.getAmpltProgress(),
                        other.getFreqProgress(),
                        other.getOffsetProgress(),
                        other.getSpeedProgress());
    }

    public virtual void setupLdWave(PropCortexWaveSetup.PropCortexWaveSetupData data)
    {
        // Level setup stops scrolling until callScrolling is called again.
        scrolling = false;
        updateWaveParam(data.amplitude, data.frequence, data.offset, data.speed);
    }

    /// <summary>
    /// Leaves the speed target unchanged.
    /// </summary>
    public void updateWaveParam(float ampl, float freq, float sync)
    {
        setTargetAmplt(ampl);
        setTargetFreq(freq);
        setTargetOffset(sync);
    }

    public void updateWaveParam(float ampl, float freq, float sync, float speed)
    {
        updateWaveParam(ampl, freq, sync);
        setTargetSpeed(speed);
    }

    protected override void updateEngine()
    {
        base.updateEngine();

        Vector2 scale = mat.mainTextureScale;
        // Example: matchingSpeed 5 and a 0.02 s frame move the value at most 0.1 toward its
        // target.
        scale.x = Mathf.MoveTowards(scale.x, tScale.x, GameTime.deltaTime * matchingSpeed);
        mat.mainTextureScale = scale;

        scale = render.transform.localScale;
        scale.y = Mathf.MoveTowards(scale.y, tScale.y, GameTime.deltaTime * matchingSpeed);
        render.transform.localScale = scale;

        if (scrolling)
        {
            update_offset();
            applyOffset();
        }

    }

    protected void updateWaveOffsetBySpeed()
    {
        Vector2 offset = mat.mainTextureOffset;
        offset.x = Mathf.MoveTowards(offset.x, tOffset, GameTime.deltaTime * matchingSpeed);
        mat.mainTextureOffset = offset;
    }

    public void callScrolling()
    {
        scrolling = true;
    }

    protected virtual void update_offset()
    {
        // Moves the offset left by the speed each second: at tSpeed 2 and a 0.01 s frame the
        // offset drops by 0.02.
        offsetCurrent = mat.mainTextureOffset.x + (-tSpeed * GameTime.deltaTime);
    }

    protected void applyOffset()
    {
        Vector2 offset = mat.mainTextureOffset;
        offset.x = offsetCurrent;
        mat.mainTextureOffset = offset;
    }

    public float getOffset()
    {
        // Example: tOffset 1.4 and texture x scale 5 give 0.4 / 5 = 0.08.
        return (tOffset % 1) / mat.mainTextureScale.x;
    }

    public float getCurrentOffset()
    {
        return offsetCurrent;
    }

    public float solveSpeed(float progress)
    {
        // Mathf.Lerp clamps progress to 0..1, so progress 0.5 gives a speed of 1.05 and progress 2
        // still gives 2.
        return Mathf.Lerp(speedRange.x, speedRange.y, progress);
    }

    public float solveOffset(float progress)
    {
        return Mathf.Lerp(offsetRange.x, offsetRange.y, progress);
    }

    public float solveAmplt(float progress)
    {
        return Mathf.Lerp(amplRange.x, amplRange.y, progress);
    }

    public float solveFrequency(float progress)
    {
        return Mathf.Lerp(freqRange.x, freqRange.y, progress);
    }

    public void setTargetSpeed(float progress)
    {
        tSpeed = solveSpeed(progress);
    }

    public void setTargetOffset(float progress)
    {
        tOffset = solveOffset(progress);
    }

    public void setTargetAmplt(float progress)
    {
        tScale.y = solveAmplt(progress);
    }

    public void setTargetFreq(float progress)
    {
        tScale.x = solveFrequency(progress);
    }

    public float getSpeedProgress()
    {
        // InverseLerp also clamps, so values outside the range map to 0 or 1.
        return Mathf.InverseLerp(speedRange.x, speedRange.y, tSpeed);
    }

    public float getOffsetProgress()
    {
        return Mathf.InverseLerp(offsetRange.x, offsetRange.y, tOffset);
    }

    public float getAmpltProgress()
    {
        return Mathf.InverseLerp(amplRange.x, amplRange.y, render.transform.localScale.y);
    }

    public float getFreqProgress()
    {
        return Mathf.InverseLerp(freqRange.x, freqRange.y, mat.mainTextureScale.x);
    }

    public float getRealOffsetProgress()
    {
        // Returns the raw target offset, not a 0..1 progress.
        return tOffset;
    }

    public override bool isDone()
    {
        // Never reports completion.
        return false;
    }
}
