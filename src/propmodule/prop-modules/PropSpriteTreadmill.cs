/*
 * Builds a strip of sprites laid end to end along one axis under a generated pivot, then slides
 * that pivot by a progress value so the strip scrolls. build sets the axis and anchors from
 * direction and generates the strip once. updateModule then moves the pivot, enables only the
 * renderers that overlap the visible area, and rescales each one by distance. Renderers are pooled
 * in rends, and separators are created one per renderer and indexed alongside them. The scroll
 * span equals one pass through the sprites array, so a progress of 1 moves the pivot one full
 * pattern length.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropSpriteTreadmill : PropModule
{
    public enum eDirection
    {
        Left,
        Down,
        Right,
        Up,
    }

    public eDirection direction           = eDirection.Right;
    /// <summary>
    /// These defaults match Right; computeDirection overwrites all four of these fields from
    /// direction during build.
    /// </summary>
    private Vector3    forwardDirection    = Vector3.right;
    private Vector3    backwardDirection   = Vector3.left;
    private SpriteRendererExtensions.eSpriteAnchor forwardAnchor   = SpriteRendererExtensions.eSpriteAnchor.MiddleRight;
    private SpriteRendererExtensions.eSpriteAnchor backwardAnchor  = SpriteRendererExtensions.eSpriteAnchor.MiddleLeft;

    /// <summary>
    /// Cycled in order while building; generateTreadmill reads sprites[0], so at least one sprite
    /// is required.
    /// </summary>
    public Sprite[]            sprites    = new Sprite[0];
    public Transform           root;
    /// <summary>
    /// Renderer pool; getRenderer reuses a disabled entry before creating a new one.
    /// </summary>
    private List<SpriteRenderer> rends = new List<SpriteRenderer>();
    private Transform pivot;

    /// <summary>
    /// Full width and height of the area in root's local space, centred on root; the gizmo draws
    /// this rectangle.
    /// </summary>
    public Vector2 size = new Vector2(8f, 2f);

    public EngineRange rangeTarget;
    private float offsetPosition;

    /// <summary>
    /// Distance along the axis covered by one full cycle of sprites, set during generation and used
    /// to turn progress into pivot offset.
    /// </summary>
    private float patternSpritesLength;

    public float spaceBetweenSprites;

    /// <summary>
    /// Sampled with a renderer's world distance to this module's transform to give that renderer's
    /// x scale.
    /// </summary>
    public AnimationCurve scaleByDistance;

    public Sprite separatorSprite;   // le sprite qui sépare chaque image
    public float offsetSeparator = 0.6f;

    private List<Transform> separators = new List<Transform>();


    public override string getSummary()
    {
        return("Génère une liste de Sprite qui sont positionnées les unes derrières les autres.");
    }

    protected override void build()
    {
        base.build();

        this.computeDirection();

        this.generateTreadmill();
    }



    /// <summary>
    /// Places a first sprite at the pivot origin, then grows one chain forward and one backward
    /// until each passes its bound. Each step converts an anchor's world point into root-local
    /// space and uses it as the next placement position.
    /// </summary>
    private void generateTreadmill()
    {
        this.pivot = new GameObject("root").transform;
        this.pivot.SetParent(this.root);
        this.pivot.localPosition = Vector3.zero;

        // ici faut qu'on bâtisse 2 chaines 1 qu'on conserve second qui démarre au côté backward du sprite en cours
        SpriteRenderer rend = this.getRenderer(this.sprites[0],this.pivot);
        rend.transform.localPosition = Vector3.zero;

        // get alignement between forward and backward position
        Vector3 posBuildForward = rend.getSpriteToWorldPosition(this.forwardAnchor);
        posBuildForward = this.root.InverseTransformPoint(posBuildForward);

        Vector3 posBuidBackward =  rend.getSpriteToWorldPosition(this.backwardAnchor);
        posBuidBackward = this.root.InverseTransformPoint(posBuidBackward);

        int i = 0;
        // The forward loop continues until the index has wrapped back to 0 twice and the forward
        // edge lies beyond size, so at least two full cycles are built even when the area is
        // small.
        int failsafe = 2;

        while (failsafe > 0 || !this.isOutOfBound(posBuildForward, this.size, this.direction, true))
        {
            i++;

            // Wraps the index so the sprites repeat in array order.
            if (i > this.sprites.Length - 1)
            {
                i = 0;
            }

            rend = this.getRenderer(this.sprites[i], this.pivot);

            // ok le placement est en local par rapport

            posBuildForward += rend.getSpriteToLocalPosition(this.forwardAnchor);

            // A gap is added only when positive; zero or negative spacing adds nothing.
            if (this.spaceBetweenSprites > 0f)
                posBuildForward += this.forwardDirection * this.spaceBetweenSprites;

            if (i == 0)
                failsafe--;

            // On the first wrap to index 0, the distance from the origin to where the next copy of
            // sprites[0] is placed is taken as one pattern length; for example, a copy placed at x
            // = 6 gives 6.
            if (i == 0 && this.patternSpritesLength == 0f)
            {
                if (this.direction == eDirection.Left || this.direction == eDirection.Right)
                    this.patternSpritesLength = Mathf.Abs(posBuildForward.x);
                else
                    this.patternSpritesLength = Mathf.Abs(posBuildForward.y);
            }
                

            rend.transform.localPosition = posBuildForward;
            posBuildForward = rend.getSpriteToWorldPosition(this.forwardAnchor);
            posBuildForward = this.root.InverseTransformPoint(posBuildForward);
        }


        // Fallback when the value is still 0 after the loop, using the final forward position
        // instead.
        if (this.patternSpritesLength == 0f)
        {
            if (this.direction == eDirection.Left || this.direction == eDirection.Right)
                this.patternSpritesLength = Mathf.Abs(posBuildForward.x);
            else
                this.patternSpritesLength = Mathf.Abs(posBuildForward.y);
        }

        // seconde boucle en backward :
        // ici on sait déja la taille du motif / si on connait la taille en local du pattern
        // on préchauffe une la boucle pour demarer à la position anchor de la dernière figure

        i = 0;
        // The backward chain walks the array in reverse starting from the last sprite, so
        // sprites[0] at the origin has sprites[Length-1] as its backward neighbour, matching the
        // forward wrap.
        failsafe = 2;

        while (failsafe > 0 || !this.isOutOfBound(posBuidBackward, this.size, this.direction,false))
        {
            i--;

            if (i < 0)
            {
                i += this.sprites.Length;
            }

            // on remets les 2 anchor's : 
            rend = this.getRenderer(this.sprites[i],this.pivot);

            posBuidBackward += rend.getSpriteToLocalPosition(this.backwardAnchor);

            if (this.spaceBetweenSprites > 0f)
                posBuidBackward += this.backwardDirection * this.spaceBetweenSprites;

            // The same two-wrap rule as the forward loop, counted on returns to index 0.
            if (i == 0)
                failsafe--;

            rend.transform.localPosition = posBuidBackward;

            posBuidBackward = rend.getSpriteToWorldPosition(this.backwardAnchor);
            posBuidBackward = this.root.InverseTransformPoint(posBuidBackward);
        }

        // rajout des separateurs :
        if (this.separatorSprite != null)
        {
            // One separator is created for each renderer in the pool, so the separators list stays
            // index-aligned with rends.
            for (int s = 0; s < this.rends.Count; s++)
            {
                SpriteRenderer separator = new GameObject("separator",typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
                separator.sprite = this.separatorSprite;

                separator.transform.SetParent(this.pivot);
                // The offset is always along +x or +y, even for Left or Down.
                separator.transform.position = this.rends[s].transform.position + (this.direction == eDirection.Left || this.direction == eDirection.Right ? Vector3.right : Vector3.up) * this.offsetSeparator;

                this.separators.Add(separator.transform);
            }
        }
    }

    /// <summary>
    /// Backward is always the negation of forward, and the anchors are the sprite edges facing each
    /// way; for example, Down moves forward along -y and builds from BottomCenter.
    /// </summary>
    private void computeDirection()
    {
        switch (this.direction)
        {
            case eDirection.Left:
                this.forwardDirection = Vector3.left;
                this.backwardDirection = -this.forwardDirection;

                this.forwardAnchor = SpriteRendererExtensions.eSpriteAnchor.MiddleLeft;
                this.backwardAnchor = SpriteRendererExtensions.eSpriteAnchor.MiddleRight;
                break;

            case eDirection.Down:
                this.forwardDirection = Vector3.down;
                this.backwardDirection = -this.forwardDirection;

                this.forwardAnchor = SpriteRendererExtensions.eSpriteAnchor.BottomCenter;
                this.backwardAnchor = SpriteRendererExtensions.eSpriteAnchor.TopCenter;
                break;

            case eDirection.Right:
                this.forwardDirection = Vector3.right;
                this.backwardDirection = -this.forwardDirection;

                this.forwardAnchor = SpriteRendererExtensions.eSpriteAnchor.MiddleRight;
                this.backwardAnchor = SpriteRendererExtensions.eSpriteAnchor.MiddleLeft;
                break;

            case eDirection.Up:
                this.forwardDirection = Vector3.up;
                this.backwardDirection = -this.forwardDirection;

                this.forwardAnchor = SpriteRendererExtensions.eSpriteAnchor.TopCenter;
                this.backwardAnchor = SpriteRendererExtensions.eSpriteAnchor.BottomCenter;
                break;
        }
    }

    /// <summary>
    /// Only the axis of direction is tested. Forward is out once past space on the side direction
    /// points to, and backward once past the opposite side. For example, Right with space.x 8 is
    /// out forward at x &gt; 8 and out backward at x &lt; -8. A value outside the four cases
    /// returns true.
    /// </summary>
    private bool isOutOfBound(Vector2 position, Vector2 space, eDirection direction, bool forward)
    {
        switch(direction)
        {
            case eDirection.Left:
                if (forward)
                    return position.x < -space.x;
                else
                    return position.x > space.x;

            case eDirection.Down:
                if (forward)
                    return position.y < -space.y;
                else
                    return position.y > space.y;

            case eDirection.Right:
                if (forward)
                    return position.x > space.x;
                else
                    return position.x < -space.x;

            case eDirection.Up:
                if (forward)
                    return position.y > space.y;
                else
                    return position.y < -space.y;
        }

        return(true);
    }

    protected override bool check()
    {
        // Returns false on every call, so completion never comes from this check.
        return(false); 
    }

    protected override void updateModule()
    {
        base.updateModule();

        // Progress is clamped to 0–1 and scaled by one pattern length; for example, progress 0.5
        // with a length of 6 puts the pivot 3 units along forwardDirection.
        this.offsetPosition = Mathf.Clamp01(this.rangeTarget.getProgress()) * this.patternSpritesLength;
       

        this.pivot.localPosition = this.forwardDirection * this.offsetPosition;

        // Runs after the pivot moves because it reads the renderers' current world positions.
        this.refreshRenderersVisibility();

        // ok maintenant qu'on dispose de tt, il faut que gerer l'enable ou non de chaque renderer selon le positionnement par rapport à target

        this.updateScale();
    }

    /// <summary>
    /// Returns the first disabled renderer in the pool, or creates a new one parented to root and
    /// adds it to the pool. The returned renderer is enabled, so the next call cannot pick it
    /// again. A reused renderer keeps its existing parent.
    /// </summary>
    private SpriteRenderer getRenderer(Sprite sprite,Transform root)
    {
        // fetch une renderer dispo
        SpriteRenderer rend = null;

        for (int i = 0; i < this.rends.Count; i++)
        {
            if (this.rends[i].enabled == false)
            {
                rend = this.rends[i];
                break;
            }
        }

        if (rend == null)
        {
            rend = new GameObject("sprite-renderer-" + this.rends.Count, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            rend.transform.SetParent(root);

            this.rends.Add(rend);
        }

        rend.sprite = sprite;
        rend.enabled = true;
        return rend;
    }

    private void refreshRenderersVisibility()
    {
        // Bounds use half of size. For Right with size.x 8, a renderer stays on while its backward
        // edge is at x ≤ 4 and its forward edge at x ≥ -4, that is, while it overlaps the
        // rectangle centred on root.
        Vector2 sizeHalf = this.size * 0.5f;

        foreach(SpriteRenderer r in this.rends)
        {
            // the renderer stays enabled while it overlaps the visible area
           bool enabled = !this.isOutOfBound(this.root.InverseTransformPoint( r.getSpriteToWorldPosition(this.backwardAnchor)),sizeHalf ,this.direction,true) 
            && !this.isOutOfBound(this.root.InverseTransformPoint(r.getSpriteToWorldPosition(this.forwardAnchor)), sizeHalf, this.direction, false);

            r.enabled = enabled;
        }
    }

    private void updateScale()
    {
        // Only x is scaled; y and z stay at 1.
        for (int i = 0; i < this.rends.Count; i++)
        {
            this.rends[i].transform.localScale = new Vector3(
                this.scaleByDistance.Evaluate(Vector3.Distance(this.rends[i].transform.position, this.transform.position)),
                1f,
                1f);

            if (this.separatorSprite != null)
            {
                // Uses the same index i as rends, based on the one-separator-per-renderer layout
                // built in generateTreadmill.
                Transform separator = this.separators[i];
                separator.localScale = new Vector3(
                    this.scaleByDistance.Evaluate(Vector3.Distance(separator.position, this.transform.position)),
                    1f,
                    1f);
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;

        if (this.root == null)
            return;

        // Corners of the size rectangle centred on root, in the order bottom-left, top-left,
        // top-right, bottom-right.
        Vector3[] v =
        {
            this.root.TransformPoint(Vector3.left*this.size.x*0.5f + Vector3.down*this.size.y*0.5f),
            this.root.TransformPoint(Vector3.left*this.size.x*0.5f + Vector3.up*this.size.y*0.5f),
             this.root.TransformPoint(Vector3.right*this.size.x*0.5f + Vector3.up*this.size.y*0.5f),
              this.root.TransformPoint(Vector3.right*this.size.x*0.5f + Vector3.down*this.size.y*0.5f)
        };

        for (int i = 0; i < v.Length; i++)
        {
            // The modulo joins the last corner back to the first to close the outline.
            int o = (i + 1) % v.Length;

            Gizmos.DrawLine(v[i],v[o]);
        }

        // draw pattern size 


        if (this.patternSpritesLength > 0f && this.pivot != null)
        {
            // For Left and Down the pattern-length line points toward the negative axis, matching
            // the sign of forwardDirection.
            float flip = 1f;

            if (this.direction == eDirection.Left || this.direction == eDirection.Down)
                flip = -1f;

            if (this.direction == eDirection.Left || this.direction == eDirection.Right)
                Gizmos.DrawLine(this.pivot.TransformPoint(Vector3.zero), this.pivot.TransformPoint(Vector3.right * flip * this.patternSpritesLength));
            else
                Gizmos.DrawLine(this.pivot.TransformPoint(Vector3.zero), this.pivot.TransformPoint(Vector3.up * flip * this.patternSpritesLength));
        }
    }
}
