/*
 * Drags the target along the path pts. Each frame the finger is projected to its nearest ratio on
 * the path, and the gap measured at touch time is taken off, so grabbing the target off-centre
 * does not make it jump. When detachFingerOutsideRange is set, a finger that leaves touchRange of
 * the path resets progress to 0 and is released.
 */
using UnityEngine;

public class InteractorPathDrag : InteractorPoints {

    [Range(0.001f, 0.5f)]
    [Tooltip("La taille des transitions entre les segments.")]
    private float smoothTransitionRadius = 0.1f;
    public bool detachFingerOutsideRange = false;

    private Vector2 fingerMovement = Vector2.zero;
    private Vector2 lastFingerPosition = Vector2.zero;

    private float progressDifference = 0;

    protected override void onNewTouchOver()
    {
        base.onNewTouchOver();
        // If the touch lands at path ratio 0.6 while progress is 0.5, 0.1 is stored and later
        // finger ratios are shifted back by 0.1.
        progressDifference = this.getPositionNearestRatio(getFingerPosition()) - this.getProgress();
        this.refreshLastFingerPosition();
    }

    protected override void update_finger()
    {
        // Order matters here: the movement is measured against last frame's position, which is
        // refreshed only after the symbol has moved.
        base.update_finger();
        this.computeFingerMovement();
        chooseComputeDrag();
        this.updateSymbol();
        this.refreshLastFingerPosition();
    }
    
	private void chooseComputeDrag() {
        if (detachFingerOutsideRange && !this.isPointNearPath(this.getFingerPosition(), touchRange))
        {
            this.setProgress(0f);
			releaseMyFinger();
            return;
        }
        this.computeDragProjection();
    }

	private void computeDragProjection() {
        float progress = this.getPositionNearestRatio(this.getFingerPosition()) - progressDifference;
        this.setProgress(progress);
    }
        
    /// <summary>
    /// Turns a movement into progress units. The movement is projected on the segment and signed by
    /// its direction, then divided by the segment's share of the path: on a segment of length 2 in
    /// a path of 4, a movement of 0.1 along it gives 0.2.
    /// </summary>
    private float projectMovementOnSegmentProgressRatio(Vector2 movement, int segmentIndex)
    {

        Vector2 segment = this.getSegment(segmentIndex);
        float segmentLength = this.getSegmentLength(segmentIndex);
        float segmentPercentOfPath = segmentLength / this.getPathLength();
        Vector2 movementProjection = MathTools.v2Project(movement, segment);
        float sign = Mathf.Sign(Vector3.Dot(movementProjection.normalized, segment.normalized));
        return (movementProjection.magnitude * sign / segmentPercentOfPath);

    }

    private Vector2 getFingerPosition() {
        // Without a finger this returns (0,0).
        return this._finger != null ? this._finger.worldPosition : new Vector2();
    }

    private Vector3 computeFingerMovement() {
        this.fingerMovement = this.getFingerPosition() - this.lastFingerPosition;
        return this.fingerMovement;
    }

    private void refreshLastFingerPosition() {
        this.lastFingerPosition = this.getFingerPosition();
    }

    protected override void updateSymbol() {
        base.updateSymbol();
        this.target.position = this.getPosition(this.getProgress());
    }

    /// <summary>
    /// Moves repeated points apart so a segment cannot have zero length. With two equal points the
    /// second moves one unit right. Otherwise a repeat is pushed one unit along the direction of
    /// the previous segment.
    /// </summary>
    public void refreshPoints()
    {
        if (pts.Length == 2)
        {
            if (pts[0] == pts[1])
            {
                pts[1] = pts[0] + Vector2.right;
            }
        }
        else if (pts.Length > 2)
        {
            for (int i = 1; i < pts.Length - 1; i++)
            {
                if (pts[i] == pts[i + 1])
                {
                    pts[i + 1] = pts[i] + (pts[i] - pts[i - 1]).normalized;
                }
            }
        }
    }

    /// <summary>
    /// This sums the distances between consecutive points, and fewer than two points give 0.
    /// </summary>
    public float getLength()
    {
        float length = 0;
        for (int i = 1; i < pts.Length; i++)
        {
            length += (pts[i] - pts[i - 1]).magnitude;
        }
        return length;
    }


}
