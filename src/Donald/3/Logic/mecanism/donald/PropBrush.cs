/*
 * Tracks a target being rubbed along a 2D segment from pointA to pointB and turns the motion into
 * a stroke count. While the target is within dist_max of the segment, its position along a
 * sub-range of the segment becomes a 0–1 ratio. The change in that ratio since the last frame is
 * added to overAllProgress. Leaving range snaps progress back to overAllProgressMax. The module
 * completes once progress reaches iterations_wanted, and two optional range interactors mirror
 * progress every frame.
 */
using UnityEngine;

public class PropBrush : PropModule {
    #region variables
    [SerializeField] Transform targetAliment;
    [SerializeField] Vector2 pointA;
    [SerializeField] Vector2 pointB;

    [SerializeField][Range(0f, 1f)] float animStartRange;
    [SerializeField][Range(0f, 1f)] float animEndRange = 1f;

    /// <summary>
    /// Set to -1 at launch and whenever the target leaves range; UpdateRatio treats -1 as no
    /// previous frame and seeds it with the current ratio, so the first in-range frame adds zero
    /// progress.
    /// </summary>
    private float ratio_lastFrame;
    private float ratio;
    [SerializeField] float dist_max;
    private float dist_TargetToProjection;

    /// <summary>
    /// Fractional stroke count, clamped to 0..iterations_wanted; e.g. 1.4 means one full stroke
    /// plus 40% of the next.
    /// </summary>
    [SerializeField] float overAllProgress = 0;
    /// <summary>
    /// Highest whole progress kept; copied into overAllProgress on launch and whenever the target
    /// leaves range.
    /// </summary>
    [SerializeField] float overAllProgressMax;
    [SerializeField]int iterations_wanted = 1;

    [SerializeField] InteractorIntermediatePropRange interactorRangeBrush;
    [SerializeField] InteractorIntermediatePropRange interactorRangeFood;

    #endregion
    public override string getSummary() {
        return string.Empty;
    }
    protected override void engineSetupOnce() {
        base.engineSetupOnce();
    }
    protected override void launch() {
        base.launch();

        ratio_lastFrame = -1;
        overAllProgress = overAllProgressMax;
    }

    protected override void updateModule() {
        base.updateModule();

        if (TargetInRange()) {
            UpdateRatio();
            UpdateIterationProgress();
        }
        else {
            overAllProgress = overAllProgressMax;
            ratio_lastFrame = -1;
        }
        UpdateInteractorRange();
    }
    protected override bool check() {
        return overAllProgress >= iterations_wanted;
    }

    /// <summary>
    /// Projects the target onto AB, clamped to the segment ends, and measures the distance to that
    /// closest point, all relative to pointA; e.g. A=(0,0), B=(4,0), target (5,1) clamps to B and
    /// gives about 1.41.
    /// </summary>
    bool TargetInRange() {
        Vector2 pointAB = pointB - pointA;
        Vector2 pointAT = (Vector2)targetAliment.position - pointA;
        float scalarProjection = Vector2.Dot(pointAT, pointAB) / Vector2.Dot(pointAB, pointAB);
        scalarProjection = Mathf.Clamp01(scalarProjection);
        Vector2 projection = scalarProjection * pointAB;

        var lldist = Mathf.Abs( Vector2.Distance( pointAT,projection ));
        return lldist <= dist_max;
    }
    void UpdateRatio() {
        Vector2 animDirection =  pointB - pointA  ;
        
        // Sub-segment between the animStartRange and animEndRange fractions of AB; with 0.2, 0.8
        // and AB=(10,0) it is (6,0), starting at A+(2,0).
        Vector2 animDirRanged = (pointA + animDirection * animEndRange)  -  (pointA + animDirection * animStartRange) ;
        
        Vector2 iterProj = (Vector2)targetAliment.position -  (pointA + animDirection * animStartRange) ;

        // Clamped so anything before the sub-segment start reads 0 and anything past its end reads
        // 1.
        ratio = Vector2.Dot(iterProj, animDirRanged) / Vector2.Dot(animDirRanged, animDirRanged);
        ratio = Mathf.Clamp01(ratio);

        if (ratio_lastFrame == -1) {
            ratio_lastFrame = ratio;
        }
    }
    void UpdateIterationProgress() {
        // Moving toward pointB adds progress and moving back toward pointA removes the same
        // amount.
        float diff = ratio - ratio_lastFrame;
        overAllProgress = Mathf.Clamp(overAllProgress + diff, 0, iterations_wanted);

        //si on monte
        if (ratio == 1 && diff > 0) {
            overAllProgress = (int)overAllProgress;
        }


        // Raises the kept maximum as soon as a new whole value is reached.
        if ((int)overAllProgress > overAllProgressMax) {
            overAllProgressMax = (int)overAllProgress;
        }
        // Lowers the maximum by one once progress is a full unit below it, e.g. max 2 and progress
        // 1.0 gives max 1.
        if (overAllProgressMax-1 >= overAllProgress) {
            overAllProgressMax--;
        }
        ratio_lastFrame = ratio;
    }
    void UpdateInteractorRange() {
        float alpha = overAllProgress % 1;

        if (interactorRangeBrush == null || interactorRangeFood == null) return;

        // At whole values the brush shows full for 1 or more and empty only at 0, so a finished
        // stroke does not read as empty; the food interactor gets progress as a 0–1 share of
        // iterations_wanted.
        if (alpha == 0) {
            if (overAllProgress >= 1) {
                interactorRangeBrush.SetProgress(1);
            }
            else {
                interactorRangeBrush.SetProgress(0);
            }
        }
        else {
            interactorRangeBrush.SetProgress(alpha);
        }

        interactorRangeFood.SetProgress(overAllProgress / iterations_wanted);
    }

    protected override void skip() {
        base.skip();
        Debug.Log("SKIPPING " + GetType());
        overAllProgress = 1;
        overAllProgressMax = iterations_wanted;
    }

    public override string toString() {
        base.toString();

        info += "\n Current ratio : " + ratio;
        info += "\n progress : " + overAllProgress;
        info += "\n total : " + overAllProgressMax + " / " + iterations_wanted;

        return info;

    }
    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(pointA, 0.1f);
        Gizmos.DrawSphere(pointB, 0.1f);

        Gizmos.DrawWireSphere(pointA, dist_max);
        Gizmos.DrawWireSphere(pointB, dist_max);
        Gizmos.DrawLine(pointA, pointB);

        // Perpendicular scaled to dist_max; the two offset lines plus the end circles outline the
        // band TargetInRange accepts.
        Vector2 perp = (pointB - pointA);
        perp = new Vector2(-perp.y, perp.x);
        perp = perp.normalized * dist_max;

        Gizmos.DrawLine(pointA + perp, pointB + perp);
        perp *= -1;
        Gizmos.DrawLine(pointA + perp, pointB + perp);

        // Blue spheres mark the sub-range ends UpdateRatio measures against.
        Gizmos.color = Color.blue;
        var distdist = pointB - pointA;
        Vector2 point1 = pointA + distdist * animStartRange;
        Vector2 point2 = pointA + distdist * animEndRange;
        Gizmos.DrawSphere(point1, 0.1f);
        Gizmos.DrawSphere(point2, 0.1f);

    }


}
