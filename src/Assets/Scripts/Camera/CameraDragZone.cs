/*
 * Drags the camera with a single finger and keeps it gliding after release. On touch, it records
 * the screen start point and the camera start position. Each frame with exactly one tracked
 * finger, the finger's world-space offset from that start gives a destination. That destination is
 * clamped into the CameraBase zones and approached at a speed that grows with distance. After
 * release, a power taken from the finger's momentum decays toward zero while the camera moves
 * along the drag direction, still clamped.
 */
using UnityEngine;


public class CameraDragZone : InputObject
{
	//================================================================================
	// members


	// reference
	protected CameraBase camBase;

	// input
	private InputTouchFinger _finger;

	// inertia move algorithm
	private float frameMomentumPwr;
	/// <summary>
	/// Latches when a drag destination leaves all zones; while it is set, re-entering a zone
	/// rebases the drag start so the camera does not jump.
	/// </summary>
	private bool positionOut;

	// start move algo
	private Vector3 startScreenPosition = Vector3.zero;
	private Vector3 cameraStartWorldPosition = Vector3.zero;
	public float momentumBoostFactor = 1f;
	public float momentumBrakeFactor = 1f;

	// direct move algo
	private Vector3 currentPositionTarget = Vector3.zero;
	private Vector3 frameMomentumDir = Vector3.zero;
	public float movementFollowSpeedMin = 25f;
	public float movementFollowSpeedFactor = 4f;


	//================================================================================
	// build

	protected override void build()
	{
		base.build();

		camBase = transform.GetComponent<CameraBase>();
	}


	//================================================================================
	// updates

	protected override void updateEngine()
	{
		if(_finger != null && _input.countFingers() == 1)
		{
			update_movement();
		}
		else
		{
			update_momentum();
		}
	}


	//================================================================================
	// callbacks

	protected override void onTouch(InputTouchFinger finger)
	{
		base.onTouch(finger);

		// reset
		frameMomentumDir.x = frameMomentumDir.y = frameMomentumDir.z = 0f;
		frameMomentumPwr = 0f;

		// stop (saccade move in case of multiTouch)
		if(_finger != null)
		{
			_finger = null;
			return;
		}

		// A touch that selected an object leaves the camera alone.
		if(_input.hasSelectedObject()) return;

		_finger = finger;
		startScreenPosition = _finger.position;
		cameraStartWorldPosition = transform.position;
	}

	protected override void onRelease(InputTouchFinger finger)
	{
		base.onRelease(finger);

		if(_finger == null || _finger.fingerId != finger.fingerId)
		{
			// not tracking this one
			return;
		}

		// mix previous momentum : avg of last 5
		float mom = finger.getMomentumAverage();


		frameMomentumPwr = 0f;
		frameMomentumDir.x = frameMomentumDir.y = frameMomentumDir.z = 0f;


		// has momentum
		if(mom != 0f)
		{
			// The averaged momentum only gates the glide; its strength comes from the latest
			// value. For example, momentum 30 with boost 1 gives 0.2 units per frame, and anything
			// lower is raised to 0.05.
			frameMomentumPwr = finger.getMomentum() / 150f;
			frameMomentumPwr *= momentumBoostFactor;

			frameMomentumPwr = Mathf.Max(frameMomentumPwr, 0.05f);

			// Direction is the camera's net displacement during the drag; a drag ending where it
			// began normalizes to zero, so there is no glide.
			frameMomentumDir = (transform.position - cameraStartWorldPosition).normalized;
		}

		_finger = null;
	}


	//================================================================================
	// move algo

	private void update_movement()
	{
		if(_finger == null) return;

		// get world position of screen finger movement since "OnTouch"
		Vector3 wantedMovement =
			Camera.main.ScreenToWorldPoint(startScreenPosition) -
			Camera.main.ScreenToWorldPoint(_finger.position);

		// destination
		Vector3 destination = cameraStartWorldPosition + wantedMovement;


		// restart interesting tracking
		// new solution : direct move limited to zones with boundaries

		// is out
		if(positionOut == false)
		{
			// destination is out of zones ; must get back
			positionOut = camBase.getZoneCrossingPoint(destination) == null;
		}
		else
		{
			// destination is back in zones
			bool back = camBase.getZoneCrossingPoint(destination) != null;
			if(back)
			{
				positionOut = false;

				// reset formula
				startScreenPosition = _finger.position;
				cameraStartWorldPosition = transform.position;
			}
		}

		// The clamped target keeps the whole view inside the zones; z is then pinned so
		// MoveTowards moves only in the plane.
		currentPositionTarget = camBase.getDestinationWithinZone(destination);


		currentPositionTarget.z = transform.position.z;

		// clamp speed
		float speed = Mathf.Max(movementFollowSpeedMin, Vector3.Distance(transform.position, currentPositionTarget)) * movementFollowSpeedFactor;

		// Speed is the larger of the minimum and the distance, times the factor; for example, 50
		// units away gives 200 units per second, and 10 units away gives the floor of 100.
		camBase.setCameraPosition(
			Vector3.MoveTowards(transform.position, currentPositionTarget, Time.deltaTime * speed)
		);
	}
		

	/// based on frame momentum
	private void update_momentum()
	{
		// force move

		frameMomentumPwr = Mathf.MoveTowards(frameMomentumPwr, 0f, GameTime.deltaTime * momentumBrakeFactor);
		// Power drops by the brake factor per second of game time; for example, 0.2 with brake 1
		// lasts 0.2 seconds.
		if(frameMomentumPwr == 0f) return;

		camBase.setCameraPositionWithinZones(
			camBase.transform.position + frameMomentumDir * frameMomentumPwr
		);
	}


	//================================================================================
	// utils

	public void toggle(bool active)
	{
		// Only reactivation clears the glide direction; any leftover power then adds no offset.
		if(enabled == false && active == true)
		{
			// reset momentum
			frameMomentumDir.x = frameMomentumDir.y = frameMomentumDir.z = 0f;
		}

		enabled = active;
	}


	public override string toString()
	{
		string infos = base.toString();

		infos += "\ndragging : " + (_finger != null ? "true" : "false");
		infos += "\nmomentum : " + frameMomentumDir;
		return infos;
	}

	private void OnDrawGizmos()
	{
		if(!Application.isPlaying)
		{
			return;
		}

		// Draws the drag start in cyan, the current finger in yellow, and the camera position
		// flattened to z zero.
		Vector3 A = Camera.main.ScreenToWorldPoint(startScreenPosition);
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere(A, 0.3f);

		Vector3 B = A;
		if(_input != null && _finger != null)
		{
			B = Camera.main.ScreenToWorldPoint(_finger.position);
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(B, 0.3f);
		}

		Gizmos.DrawLine(A, B);

		Vector3 S = transform.position;
		S.z = 0f;
		Gizmos.DrawSphere(S, 0.2f);
	}
}
