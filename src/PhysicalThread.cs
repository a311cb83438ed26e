/*
 * Simulates a rope strung through a chain of anchor transforms and draws it with the attached
 * LineRenderer. Start records anchor positions and builds the point array, with an anchored point
 * at each anchor and free points evenly spaced between them. Each LateUpdate snaps anchored points
 * to their transforms, runs fixed 0.02 s substeps that apply inertia and gravity and then pull
 * neighbours towards a rest spacing, and pushes the result to the renderer. When the smoothed
 * motion drops below a threshold the thread sleeps until an anchor moves.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class PhysicalThread : MonoBehaviour
{
    /// <summary>
    /// State of one simulated point; velocity is the displacement made by the latest updatePosition
    /// call, not a per-second rate.
    /// </summary>
    [System.Serializable]
    public struct PhysicalThreadPoint
    {
        public Transform anchor;
        public int segmentIndex;
        public Vector3 lastPosition;
        public Vector3 position;
        public Vector3 velocity;
        public bool isFree;
        public Vector3 lastFramePosition;
        /// <summary>
        /// Index j of the point inside the segment it was generated in.
        /// </summary>
        public int positionInSegment;

        Vector3 deltaFramePosition;

        public PhysicalThreadPoint(Transform anchor, Vector3 position, int segmentIndex, bool isFree, int posInSegment)
        {
            this.anchor = anchor;
            this.segmentIndex = segmentIndex;
            this.position = lastPosition = lastFramePosition = position;
            deltaFramePosition = velocity = Vector3.zero;
            this.isFree = isFree;
            this.positionInSegment = posInSegment;
        }

        public void storeFramePosition()
        {
            lastFramePosition = position;
        }
        public Vector3 computeDeltaFramePosition()
        {
            deltaFramePosition = position - lastFramePosition;
            return deltaFramePosition;
        }

        public void updatePosition(Vector3 position)
        {
            lastPosition = this.position;
            this.position = position;
            velocity = position - lastPosition;
        }
        /// <summary>
        /// Teleports the point with zero velocity, so a snap to an anchor feeds no inertia into the
        /// next step.
        /// </summary>
        public void forcePosition(Vector3 position)
        {
            lastPosition = this.position = position;
            velocity = Vector3.zero;
        }
        public void reset(Vector3 _position)
        {
            // Also resets the frame baseline, so the next frame's motion is measured from the new
            // position.
            lastPosition = position = lastFramePosition = _position;
            velocity = deltaFramePosition = Vector3.zero;
        }
    }

    public Transform[] anchorsPoint = new Transform[2];
    Vector3[] anchorsLastPosition = new Vector3[0];
    float anchorMovementThreshold = 0.001f;

    /// <summary>
    /// Each of these needs an entry for every one of the anchorsPoint.Length - 1 segments: the rope
    /// length between anchors i and i+1, and the number of free points inserted there.
    /// </summary>
    public float[] segmentsLength = new float[0];

    [Range(0, 32)]
    public int[] stepPerSegments = new int[0];

    [Range(1, 8)]
    public int solverIterations = 6;

    [Range(0, 1)]
    public float forceTransfert = 1;

    public bool useGravity = true;
    public float defaultGravityMultiplier = 1;

    public Vector3 customGravity = Vector3.down * 9.81f;
    public bool useCustomGravity;

    public PhysicalThreadPoint[] threadPoints = new PhysicalThreadPoint[0];

    private Vector3 totalVelocityOnFrame = Vector3.zero;
    float velocitySleepThreshold = 0.0001f;
    private float frameTimeRemainder;
    private float avgVelocityOverTime;


    LineRenderer lineRenderer;
    const float subStepTime = 0.02f;
    bool isSleeping;

    void Start()
    {
        generateAnchorsLastPositions();

        generatePoints();
    }
    void generateAnchorsLastPositions()
    {
        anchorsLastPosition = new Vector3[anchorsPoint.Length];
        for (int i = 0; i < anchorsLastPosition.Length; i++) { anchorsLastPosition[i] = anchorsPoint[i].position; }
    }
    /// <summary>
    /// Each segment yields stepPerSegments[i] + 2 points, and each segment after the first drops
    /// its start point because it equals the previous end: anchors A, B, C with steps 2 and 1 give
    /// 4 + 2 = 6 points.
    /// </summary>
    void generatePoints()
    {
        List<PhysicalThreadPoint> points = new List<PhysicalThreadPoint>();
        for (int i = 0; i < anchorsPoint.Length - 1; i++)
        {
            Transform anchorOri = anchorsPoint[i];
            Transform anchorEnd = anchorsPoint[i + 1];

            int numPointPerSegment = 1 + stepPerSegments[i] + 1;
            // With 2 free points the step is 1/3, so free points sit at thirds of the way between
            // the anchors.
            float step = 1.0f / (numPointPerSegment - 1);
            for (int j = 0; j < numPointPerSegment; j++)
            {
                // remove duplicated point between original/end ->ori/end <ori/end
                if (j == 0 && i > 0) continue;

                bool isFree = j != 0 && j != numPointPerSegment - 1;
                Transform anchor = j == 0 ? anchorOri : j == numPointPerSegment - 1 ? anchorEnd : null;
                Vector3 position = anchor != null ? anchor.position : Vector3.Lerp(anchorOri.position, anchorEnd.position, j * step);
                PhysicalThreadPoint threadPoint = new PhysicalThreadPoint(isFree ? null : anchor, position, i, isFree, j);
                points.Add(threadPoint);
            }
        }

        threadPoints = points.ToArray();

        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.positionCount = threadPoints.Length;
    }

    void LateUpdate()
    {
        // While sleeping, only anchor motion can wake the thread.
        if (isSleeping) { isSleeping = isAwake() == false; }
        if (isSleeping) return;

        for (int i = 0; i < threadPoints.Length; i++)
        {
            // Anchored points follow their transforms exactly before any physics runs.
            if (threadPoints[i].anchor != null) { threadPoints[i].forcePosition(threadPoints[i].anchor.position); }
        }

        Vector3 gravity = getGravity();

        // Time accumulates across frames and is spent in fixed substeps: a 0.05 s frame runs two
        // and carries 0.01 s over; a remainder of exactly 0.02 waits, because the test is strict.
        frameTimeRemainder += Time.deltaTime;

        totalVelocityOnFrame = Vector3.zero;

        // Baseline for measuring each point's total movement across this frame's substeps.
        for (int i = 0; i < threadPoints.Length; i++) { threadPoints[i].storeFramePosition(); }

        bool hasStepped = frameTimeRemainder > subStepTime;
        while (frameTimeRemainder > subStepTime)
        {
            computeSubStep(subStepTime, gravity);
            frameTimeRemainder -= subStepTime;
        }

        for (int i = 0; i < threadPoints.Length; i++) totalVelocityOnFrame += threadPoints[i].computeDeltaFramePosition();

        // Average movement per point, smoothed with weight deltaTime × 32, about 0.53 at 60 frames
        // per second.
        avgVelocityOverTime = Mathf.Lerp(avgVelocityOverTime, totalVelocityOnFrame.magnitude / threadPoints.Length, Time.deltaTime * 32);

        refreshVisual();

        // Sleep is allowed only on a frame that ran a substep, since a frame without one shows no
        // movement.
        if (hasStepped && avgVelocityOverTime < velocitySleepThreshold) { isSleeping = true; }
    }


    /// <summary>
    /// Stored anchor positions are refreshed only here and in Start; every entry is updated even
    /// after movement is found, so the next check compares against current positions.
    /// </summary>
    bool isAwake()
    {
        bool isAwake = false;
        for (int i = 0; i < anchorsLastPosition.Length; i++)
        {
            if (!isAwake && Vector3.Distance(anchorsLastPosition[i], anchorsPoint[i].position) > anchorMovementThreshold) isAwake = true;
            anchorsLastPosition[i] = anchorsPoint[i].position;
        }
        return isAwake;
    }

    Vector3 getGravity()
    {
        if (useGravity)
        {
            if (useCustomGravity) return customGravity;
            else return Physics.gravity * defaultGravityMultiplier;
        }
        else
        {
            return Vector3.zero;
        }
    }
    void computeSubStep(float inSubStepTime, Vector3 gravity)
    {
        // Without gravity the inertia step is skipped too, so free points move only through the
        // constraints.
        if (useGravity) computePointsPosition(inSubStepTime, gravity);
        solveConstraints();
    }
    /// <summary>
    /// Verlet-style step for free points: position + velocity × forceTransfert + dt² × gravity;
    /// with dt 0.02 and g 9.81, gravity adds about 0.0039 per substep.
    /// </summary>
    void computePointsPosition(float inSubStepTime, Vector3 gravity)
    {
        float inSubStepTime2 = inSubStepTime * inSubStepTime;

        //LOOP-1 :compute position with Force and Gravity 
        for (int i = 0; i < threadPoints.Length; i++)
        {
            if (threadPoints[i].isFree)
            {
                threadPoints[i].updatePosition(threadPoints[i].position + (threadPoints[i].velocity * forceTransfert + inSubStepTime2 * gravity));
            }
        }
    }
    /// <summary>
    /// Repeating the pass solverIterations times lets corrections spread along the chain.
    /// </summary>
    void solveConstraints()
    {
        for (int i = 0; i < solverIterations; i++)
        {
            for (int j = 0; j < threadPoints.Length - 1; j++)
            {
                int incStep = threadPoints[j].positionInSegment > stepPerSegments[threadPoints[j].segmentIndex] ? -1 : 1; //avoid duplicated pos between segment
                incStep = 1;
                Vector3 delta = threadPoints[j + incStep].position - threadPoints[j].position;
                float distance = delta.magnitude;
                // Coincident points get a tiny distance so the factor below does not divide by
                // zero.
                if (distance == 0) distance = Mathf.Epsilon;

                int segmentIndex = threadPoints[j + incStep].segmentIndex;
                // Rest spacing in the second point's segment: a length of 3 with 2 free points
                // gives 3 / 3 = 1.
                float restDistance = segmentsLength[segmentIndex] / (stepPerSegments[segmentIndex] + 1);

                // Relative stretch: at distance 1.5 with rest 1 the factor is 1/3, and moving both
                // points by half of factor × delta brings them to 1.
                float factor = ((distance - restDistance) / distance);

                if (threadPoints[j].isFree && threadPoints[j + incStep].isFree)
                {
                    threadPoints[j].updatePosition(threadPoints[j].position + 0.5f * factor * delta);
                    threadPoints[j + incStep].updatePosition(threadPoints[j + 1].position - 0.5f * factor * delta);
                }
                else if (threadPoints[j].isFree)
                {
                    // A single free point moves by half the error, so each pass halves the
                    // remaining error rather than removing it.
                    threadPoints[j].updatePosition(threadPoints[j].position + 0.5f * factor * delta);
                }
                else if (threadPoints[j + incStep].isFree)
                {
                    threadPoints[j + incStep].updatePosition(threadPoints[j + incStep].position - 0.5f * factor * delta);
                }
            }
        }
    }
    /// <summary>
    /// positionCount was set to the same length in generatePoints.
    /// </summary>
    void refreshVisual()
    {
        for (int i = 0; i < threadPoints.Length; i++)
        {
            lineRenderer.SetPosition(i, threadPoints[i].position);
        }
    }

    /// <summary>
    /// Walks the same segment and point order as generatePoints, so threadPoints must already exist
    /// for the same anchors and step counts; each point returns to the straight line between its
    /// anchors, motionless.
    /// </summary>
    public void resetPointsPosition()
    {
        int index = 0;

        for (int i = 0; i < anchorsPoint.Length - 1; i++)
        {
            Transform anchorOri = anchorsPoint[i];
            Transform anchorEnd = anchorsPoint[i + 1];

            int numPointPerSegment = 1 + stepPerSegments[i] + 1;
            float step = 1.0f / (numPointPerSegment - 1);
            for (int j = 0; j < numPointPerSegment; j++)
            {
                // remove duplicated point between original/end ->ori/end <ori/end
                if (j == 0 && i > 0) continue;

                Transform anchor = j == 0 ? anchorOri : j == numPointPerSegment - 1 ? anchorEnd : null;
                Vector3 position = anchor != null ? anchor.position : Vector3.Lerp(anchorOri.position, anchorEnd.position, j * step);
                threadPoints[index].reset(position);
                index++;
            }
        }
        refreshVisual();
    }
}
