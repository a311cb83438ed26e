/*
 * Draws the sibling PathCatmullRom curve into the LineRenderer, in edit mode as well as play mode.
 * Every Update first calls path.updatePath, then fills positions in one of three ways. StaticStep
 * samples at even spacing tied to the child count. DynamicAngle keeps samples only where the curve
 * turns. followExact copies the path's own points. Nothing is drawn while the object has fewer
 * than two children or the path length is not positive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(LineRenderer), typeof(HomoMachina.PathCatmullRom))]
public class LineRendererCatmullRomController : MonoBehaviour
{
    public enum eIterationType
	{
		StaticStep,
        DynamicAngle,
        followExact, // follow pathpoint
    };
    
	public eIterationType iterationType;

	LineRenderer lineRenderer;
	HomoMachina.PathCatmullRom path;
    
    /// <summary>
    /// Step 0 yields one position per child; only StaticStep reads it.
    /// </summary>
    [SerializeField][Range(0,32)] private int step = 8;
    /// <summary>
    /// Minimum turn in degrees before DynamicAngle keeps a new sample.
    /// </summary>
    [SerializeField][HideInInspector][Range(0.1f, 45f)] private float minAngle = 5;

	private Vector3[] positions = new Vector3[0];

	void fetchResources()
	{
		if (lineRenderer == null)
		{
			lineRenderer = GetComponent<LineRenderer>();
		}

		if (path == null)
		{
			path = GetComponent<HomoMachina.PathCatmullRom>();
		}
	}

	void Start ()
    {
		fetchResources();

        // In edit mode the component stays, so the line follows path edits. In play mode a static
        // path makes it remove itself, leaving the renderer's current positions.
        if (!Application.isPlaying)
            return;

        if (path.isStatic)
        {
            Destroy(this);
            return;
        }
    }

	void Update ()
	{
		if (path != null)
		{
			path.updatePath();
		}

		// Requiring two children also means StaticStep has at least 2 positions, so its divisor
		// below is never zero.
		if (lineRenderer == null || path == null || path.path.length <= 0
		    || transform.childCount < 2)
		{
			return;
		}

        switch (iterationType)
        {
        case eIterationType.StaticStep:
			// Example: 3 children with step 8 give 27 positions spaced 1/26 of the path length
			// apart, from 0 to the full length.
			int length = transform.childCount * (1 + step);
			if(positions.Length != length)
			{
				positions = new Vector3[length];
			}
			if(lineRenderer.positionCount != positions.Length)
			{
				lineRenderer.positionCount  = positions.Length;
			}
            float stepPath = 1f / (positions.Length - 1);
            float pathLength = path.path.length;
            for (int i = 0; i < positions.Length; i++)
            {
                positions[i] = path.path.GetPathPoint(stepPath * i * pathLength).point;
            }

            // Path points are local to this object and are converted only when the renderer draws
            // in world space.
            if (lineRenderer.useWorldSpace)
				for (int i = 0; i < positions.Length; i++)
				{
					positions[i] = lineRenderer.transform.TransformPoint(positions[i]);
				}
			
			lineRenderer.SetPositions (positions);
			break;
        case eIterationType.DynamicAngle:
            // Samples every 0.1% of the path length. A sample is kept once the direction from the
            // last kept point differs from the last kept segment by minAngle or more. The list is
            // rebuilt every frame.
            List<Vector3> linePoints = new List<Vector3>(1024);
            float progressionLength = path.path.length;
            float pathProgressionStep = progressionLength * 0.001f;
            float currentProgression = 0;
            
            linePoints.Add(path.path.GetPathPoint(currentProgression).point);
            currentProgression += pathProgressionStep;
            linePoints.Add(path.path.GetPathPoint(currentProgression).point);
            
            do
            {
                Vector3 iterationResultOrigin = linePoints[linePoints.Count-1];
                Vector3 iterationLastLastPoint = (iterationResultOrigin - linePoints[linePoints.Count-2]);

                HomoMachina.PathPoint currentStep;

                Vector3 currentStepPoint;
                Vector3 currentStepDirection = Vector3.zero;
                float currentStepAngle = 0;
                
                do
                {
                    currentProgression += pathProgressionStep;
                    
                    currentStep = path.path.GetPathPoint(currentProgression);
                    currentStepPoint = currentStep.point;
                    // When a sample reaches the path length the inner loop stops, and that sample
                    // is appended as the final point.
                    if(currentProgression < progressionLength)
                    {
                        currentStepDirection = iterationLastLastPoint.normalized;
                        currentStepAngle = Vector3.Angle(currentStepDirection, (currentStepPoint-iterationResultOrigin).normalized);
                    }
                    else
                    {
                        break;
                    }
                }while (currentStepAngle < minAngle) ;
                
                
                linePoints.Add(currentStepPoint);
            }while (currentProgression < progressionLength);
            
            positions = linePoints.ToArray();
            lineRenderer.positionCount  = positions.Length;
            lineRenderer.SetPositions (positions);
            break;
        case eIterationType.followExact:
            // Copies the path's point array as is, with no world-space conversion.
            lineRenderer.positionCount  = path.path.getPoints().Length;
            lineRenderer.SetPositions (path.path.getPoints());
            break;
            
        }
    }
}
