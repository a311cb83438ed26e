/*
 * Each engine update rebuilds the LineRenderer from interactorPoints: the origins of every segment
 * up to the current one, then the live current position, optionally reversed.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LineRendererInteractorPoints : EngineObject
{
	public InteractorPoints interactorPoints;
	private LineRenderer lineRenderer;
	public bool reversePoints = true;

	private Vector3[] linePoints = new Vector3[0];

	protected override void build()
	{
		base.build();
		lineRenderer = GetComponent<LineRenderer>();
	}

	protected override void updateEngine()
	{
		base.updateEngine();
		refreshLineRenderer();
	}

	private void refreshLineRenderer()
	{
		// Segment index n has n+1 origins plus the current position, so index 2 gives 4 positions.
		int positionCount = interactorPoints.getCurrentSegmentIndex() + 2;
		if(linePoints.Length != positionCount)
		{
			Array.Resize(ref linePoints, positionCount);
			lineRenderer.positionCount = linePoints.Length;
		}

		for(int i=0;i<linePoints.Length-1;++i)
		{
			linePoints[i] = interactorPoints.getSegmentOrigin(i);
		}
		linePoints[linePoints.Length-1] = interactorPoints.getCurrentPosition();

		if(reversePoints)
		{
			// Reversing puts the live position at index 0.
			Array.Reverse(linePoints);
		}
		
		lineRenderer.SetPositions(linePoints);
	}
}
