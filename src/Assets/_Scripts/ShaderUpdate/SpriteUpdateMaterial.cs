/*
 * Scrolls a renderer's material texture. On first setup it takes the renderer's own material
 * instance and reads its current tiling and offset. Each update then writes those values back and
 * advances the offset by animationSpeed, doing nothing while activated is false. unlink destroys
 * the material instance.
 */
using UnityEngine;

public class SpriteUpdateMaterial : EngineObject
{
    public Renderer _renderer;

    protected Material mat;

    public Vector2 tiling;
    public Vector2 offset;
    public bool activated = true;

    [Header("Offset Animation Options")]
    public Vector2 animationSpeed = new Vector2(.5f,0f);

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        if (this._renderer == null)
        {
            this._renderer = this.GetComponent<Renderer>();
        }
        this.mat = this._renderer.material;
        this.tiling = this.mat.mainTextureScale;
        this.offset = this.mat.mainTextureOffset;
    }

    protected override void updateEngine()
    {
        base.updateEngine();

        if (this.activated == false)
        {
            return;
        }

        this.mat.mainTextureScale = this.tiling;
        this.mat.mainTextureOffset = this.offset;
        if(this.animationSpeed.sqrMagnitude != 0)
        {
            // The step also scales with tiling.x and a factor of 0.3, so a speed of (0.5, 0) with
            // a tiling x of 2 moves 0.3 units per second. The offset is written before it
            // advances, so each change shows on the next update.
            this.offset += (this.animationSpeed * this.tiling.x * Time.deltaTime * .3f);
        }
    }

    public override void unlink()
    {
        base.unlink();
        Destroy(this.mat);
    }



}
