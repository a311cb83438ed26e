/*
 * Zooms the main orthographic camera with pinch input. Each frame the size eases toward zoomTarget
 * at progressSpeed units per second. When modification is allowed, the pinch delta also moves
 * zoomTarget within minZoom and maxZoom.
 */
using UnityEngine;


public class CameraPinchZoom : InputObject
{
	protected Camera cam;

	public float zoomTarget;
	// inspector

	[HideInInspector]
	public float progressSpeed = 20f;

	private float orthoZoomSpeed = 0.2f;
	protected float minZoom = 1.5f;
	protected float maxZoom = 20f;

	protected bool canBeModified = true;


	public override void engineSetupComplete()
	{
		base.engineSetupComplete();
		cam = Camera.main;

		// start

		if(zoomTarget == 0f)
		{
			// Zero means unset, so the camera's current size becomes the target.
			zoomTarget = cam.orthographicSize;
		}

		cam.orthographicSize = zoomTarget;
	}

	protected override void updateEngine()
	{
		base.updateEngine();

		updateZoomProgress();

		if(canBeModified == false) return;

		updatePinch(
			getPinching()
		);
	}


	protected virtual void updateZoomProgress()
	{
		cam.orthographicSize = Mathf.MoveTowards(
			cam.orthographicSize, zoomTarget, Time.deltaTime * progressSpeed
		);
	}


	protected void updatePinch(float pinchDelta)
	{
		if(cam.orthographic)
		{
			// For example, a pinch delta of 10 raises the target by 2 units, then the result is
			// clamped to 1.5 through 20.
			zoomTarget += pinchDelta * orthoZoomSpeed;
			zoomTarget = Mathf.Clamp(zoomTarget, minZoom, maxZoom);
		}
	}

	protected float getPinching()
	{
		if(InputTouchBridge.isMobile())
		{
			// On mobile only a two-finger gesture counts; elsewhere the bridge's pinch value
			// passes through unchanged.
			if(_input.countFingers() != 2)
				return 0f;
		}

		return _input.deltaPinch;
	}

	public void forceZoomLevel(float zoomLevel)
	{
		cam.orthographicSize = zoomLevel;
		zoomTarget = zoomLevel;
	}

	public void toggleInteractivity( bool flag )
	{
		canBeModified = flag;
	}

	public override string toString()
	{
		string infos = base.toString();

		infos += "\nmin,max = " + minZoom + "," + maxZoom;
		infos += "\ntarget = " + zoomTarget;
		return infos;
	}
}
