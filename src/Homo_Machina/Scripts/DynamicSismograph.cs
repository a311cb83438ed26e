/*
 * Draws a scrolling trace. Each Update shifts every stored point by scrollingSpeed × length × game
 * delta time and adds the object's current position at the head. It then trims the tail until the
 * summed shift offsets fit within length, and copies the points into the LineRenderer.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class DynamicSismograph : MonoBehaviour {

	public LineRenderer lineRenderer;

	public Vector3 scrollingSpeed = Vector3.right;

	public float length = 4f;

	//local space
	private List<Vector3> points = new List<Vector3>();
	private List<float> pointsOffset = new List<float>();

	private void Awake()
	{
		if(scrollingSpeed == Vector3.zero)
		{
			Debug.LogError(name + " : Scrolling speed can't be Zero!", gameObject);
			return;
		}
	}

	private void Update()
	{
		// A point lives about 1/|scrollingSpeed| seconds. With speed (1,0,0), length 4 and a 0.02
		// step, each shift is 0.08 and about 50 points remain.
		var delta_value = scrollingSpeed * length * GameTime.deltaTime;
		// A zero shift (paused game time) returns early, so zero-length entries never pile up.
		if(delta_value == Vector3.zero) return;
		for(int i=0;i<points.Count;++i)
		{
			points[i] += delta_value;
		}

		points.Insert(0, transform.position);
		pointsOffset.Insert(0, delta_value.magnitude);

		float currentLength = 0f;
		for(int i=0;i<points.Count;i++)
		{
			currentLength += pointsOffset[i];
		}
		while (currentLength > length && points.Count > 0)
		{
			currentLength -= pointsOffset[pointsOffset.Count - 1];

			points.removeLast();
			pointsOffset.removeLast();
		}

		lineRenderer.positionCount = points.Count;
		for(int i=0;i<points.Count;i++)
		{
			lineRenderer.SetPosition(i, points[i]);
		}
	}
}
