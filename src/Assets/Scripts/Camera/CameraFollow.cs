/*
 * Moves the camera each frame toward a target transform plus an offset, at a speed that rises with
 * distance, optionally clamped into the CameraBase zones. Setting a target disables drag input,
 * and clearing it enables drag again. unsetTargetWhenNear lets following end by itself once the
 * camera comes within 0.1 units.
 */
using UnityEngine;


public class CameraFollow : EngineObject
{
	// parameters
	public Transform target;
	protected Vector3 offset = Vector3.zero;
	protected float followSpeed = 2f;

	// reference
	protected CameraBase camBase;
	protected CameraDragZone camDrag;


	//================================================================================
	// flag

	protected bool freeCamera;
	protected bool stopWhenNear;


	//================================================================================
	// build

	protected override void build()
	{
		base.build();
		camBase = transform.GetComponent<CameraBase>();
		camDrag = camBase.GetComponent<CameraDragZone>();
	}

	protected override void updateEngine()
	{
		base.updateEngine();

		// skip
		if(target == null) return;

		// get destination

		Vector3 newPosition = target.position + offset;
		newPosition.z = camBase.transform.position.z;

		// speed

		float distance = Vector3.Distance(camBase.transform.position, newPosition);

		// Base speed ramps from 2.5 at distance 0 to 20 at 20 units or more, then is scaled by
		// followSpeed and game delta time; for example, distance 10 with followSpeed 2 gives 22.5
		// units per second.
		float speed = Mathf.Lerp(2.5f, 20f, Mathf.InverseLerp(0f, 20f, distance)) * followSpeed;
		speed *= GameTime.deltaTime;

		// movement

		Vector3 current = Vector3.MoveTowards(camBase.transform.position, newPosition, speed);

		if(freeCamera)
		{
			camBase.setCameraPosition(current);
		}
		else
		{
			camBase.setCameraPositionWithinZones(current);
		}

		// actions

		// clamp position if stopWhenNear is true
		// NB : world space can be very large, so small units are not precise enough and this allow to "stop" the camera when near
		distance = Vector3.Distance(camBase.transform.position, newPosition);
		if(stopWhenNear && distance < 0.1f)
		{
			unsetTarget();
			stopWhenNear = false;
		}
	}


	public void forceOnTarget()
	{
		if(freeCamera)
		{
			// Jumps at once with no speed limit; depth always comes from the camera, not from the
			// offset.
			camBase.setCameraPosition(target.position + offset);
		}
		else
		{
			camBase.setCameraPositionWithinZones(target.position + offset);
		}
	}

	public void setSpeed(float newSpeed)
	{
		followSpeed = newSpeed;
	}

	public void setTarget(Transform newTarget)
	{
		// A null target counts as clearing, so drag input is re-enabled.
		if(newTarget == null)
		{
			unsetTarget();
			return;
		}

		camDrag.toggle(false);
		target = newTarget;

		Log.log("{CameraFollow} new target is " + target.name);
	}

	public void setOffset(Vector3 newOffset, bool isFreeCamera = false)
	{
		offset = newOffset;
		setFreeCamera(isFreeCamera);
	}

	public void setFreeCamera(bool free)
	{
		freeCamera = free;
	}

	public void unsetTarget()
	{
		target = null;
		camDrag.toggle(true);
		Log.log("{CameraFollow} unset target");
	}

	public void unsetTargetWhenNear()
	{
		stopWhenNear = true;
	}

	public bool hasTarget()
	{
		return target != null;
	}
}
