/*
 * Camera controller, reached through a cached static lookup, that gathers rectangular zones from
 * objects tagged CameraZone and keeps the camera view inside them. Callers such as the drag and
 * follow scripts pass a desired center to setCameraPositionWithinZones. That method offsets the
 * center by half the current view size and tests each corner against the zones. It pulls any
 * outlying corner back to a zone border, and setCameraPosition then moves the camera while
 * preserving its z. Zoom is set as a ratio of a base orthographic size, widened if the screen
 * would show less than minWidth world units, and copied to the input camera.
 */
using UnityEngine;

using System.Collections.Generic;
using System;

using static ICollectionExtensions;


public class CameraBase : EngineObject
{
	//================================================================================
	// constants

	public const float cameraOrthoSize = 10.24f;


	//================================================================================
	// members

	private static CameraBase manager = null;

	// reference
	private Vector2 size;
	private string previousResolution;
	public Camera cam;
	protected CameraDragZone drag;
	protected CameraFollow follow;
	protected CameraPinchZoom pinch;
	/// <summary>
	/// Filled by fetchZones; order matters because the first collider sets the starting camera
	/// position and getZoneCrossingPoint returns the first match.
	/// </summary>
	protected BoxCollider2D[] zones;
	/// <summary>
	/// Reused helper that measures the visible world rectangle; it is refreshed on each clamp, so
	/// zoom changes are taken into account.
	/// </summary>
	protected CameraBounds bndCurrent;

	// parameters
	public float minWidth = 10f;



	//================================================================================
	// updates

	protected override void updateEngine()
	{
		base.updateEngine();
	}


	//================================================================================
	// build

	protected override void build()
	{
		base.build();

		cam = GetComponent<Camera>();
		drag = GetComponent<CameraDragZone>();
		follow = GetComponent<CameraFollow>();
		pinch = GetComponent<CameraPinchZoom>();

		// Needs cam, so it must come after the GetComponent lookups.
		bndCurrent = new CameraBounds(cam);

		DontDestroyOnLoad(gameObject);
	}

	public override void engineSetupComplete()
	{
		base.engineSetupComplete();

		fetchZones();
	}

	protected void fetchZones()
	{
		List<BoxCollider2D> lstZones = new List<BoxCollider2D>();

		// FindGameObjectsWithTag returns only active objects; colliders on each tagged object and
		// on its children are all treated as zones.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("CameraZone");

		for(int i = 0; i < objs.Length; i++)
		{
			lstZones.AddRange(objs[i].GetComponents<BoxCollider2D>());
			lstZones.AddRange(objs[i].GetComponentsInChildren<BoxCollider2D>());
		}

		zones = lstZones.ToArray();

		if(zones.Length > 0)
		{
			// Starts the camera at the center of the first zone found; setCameraPosition keeps the
			// camera's own depth.
			setCameraPosition(zones[0].bounds.center);
		}
	}

	public Vector3 getDestinationWithinZone(Vector3 destination)
	{
		// no zones, no boundaries
		if(!hasZones())
		{
			return destination;
		}

		bndCurrent.updateCameraBoundSize();

		// <check> x y
		Vector3 pointInitial = cam.transform.position;
		// Lower-left corner of the view at its current position, used as the fallback point if the
		// destination's corner lies outside every zone.
		pointInitial.x -= bndCurrent.width * 0.5f;
		pointInitial.y -= bndCurrent.height * 0.5f;

		// Lower-left corner of the view at the destination, i.e. center minus half width and
		// height; for example, a 16 x 9 view at (10, 5) gives (2, 0.5).
		Vector3 pointTopRight = destination;
		pointTopRight.x -= bndCurrent.width * 0.5f;
		pointTopRight.y -= bndCurrent.height * 0.5f;

		// point is out of bounds
		if(getZoneCrossingPoint(pointTopRight) == null)
		{
			// fix points here
			pointTopRight = solvePointZone(
				pointTopRight,
				pointInitial,
				cam.transform.position
			);

			// Shifts the center by the same half-size so the corner lands where solvePointZone
			// placed it.
			destination.x = pointTopRight.x + bndCurrent.width * 0.5f;
			destination.y = pointTopRight.y + bndCurrent.height * 0.5f;
		}

		// <check> x y
		pointInitial = cam.transform.position;
		pointInitial.x += bndCurrent.width * 0.5f;
		pointInitial.y += bndCurrent.height * 0.5f;

		Vector3 pointBotLeft = destination;
		pointBotLeft.x += bndCurrent.width * 0.5f;
		pointBotLeft.y += bndCurrent.height * 0.5f;

		// point is out of bounds
		if(getZoneCrossingPoint(pointBotLeft) == null)
		{
			// fix points here
			pointBotLeft = solvePointZone(
				pointBotLeft,
				pointInitial,
				cam.transform.position
			);

			// Applied after the lower-left pass, so when both corners fall outside, the
			// upper-right correction decides the final center.
			destination.x = pointBotLeft.x - bndCurrent.width * 0.5f;
			destination.y = pointBotLeft.y - bndCurrent.height * 0.5f;
		}

		return destination;
	}

	/// <summary>
	/// Returns destination unchanged if it lies inside a zone. Otherwise it clamps destination onto
	/// the border of the zone that contains origin. If origin is outside too, it returns origin
	/// clamped onto the zone that contains center. If none of the three points is inside a zone,
	/// destination comes back as it was.
	/// </summary>
	protected Vector3 solvePointZone(Vector3 destination, Vector3 origin, Vector3 center)
	{
		// out of bounds
		// point is out : check boundaries
		BoxCollider2D oldZone;

		// check initial destination point
		oldZone = getZoneCrossingPoint(destination);

		// out of zone
		if(oldZone == null)
		{
			// check point &
			// clamp between old border and destination
			oldZone = getZoneCrossingPoint(origin);

			// first zone found
			if(oldZone != null)
			{
				destination = getZoneBorderPoint(oldZone.bounds, destination);
			}
			// second zone found
			else
			{
				oldZone = getZoneCrossingPoint(center);
				if(oldZone != null)
				{
					// Clamps origin rather than destination, so the corner falls back toward where
					// the view currently is.
					destination = getZoneBorderPoint(oldZone.bounds, origin);
				}
			}
		}

		return destination;
	}

	public void setCameraPositionWithinZones(Vector3 destination)
	{
		setCameraPosition(
			getDestinationWithinZone(destination)
		);
	}

	public void setCameraPosition(Vector2 newPosition, bool isLocal = false)
	{
		if(cam == null)
		{
			// not ready yet
			Debug.LogError("no cam ??");
			return;
		}

		// The 2D position becomes a 3D one whose z is then replaced by the camera's own, so
		// callers cannot change depth.
		Vector3 realDestination = newPosition;

		if(isLocal)
		{
			// keep z position untouched
			realDestination.z = cam.transform.localPosition.z;
			cam.transform.localPosition = realDestination;
		}
		else
		{
			// keep z position untouched
			realDestination.z = cam.transform.position.z;
			cam.transform.position = realDestination;
		}
	}

	/// <summary>
	/// Clamps each axis on its own to the box edges, leaving inside points untouched; for example,
	/// a box centered at (0,0) with extents (5,3) turns (7,-1) into (5,-1).
	/// </summary>
	public Vector2 getZoneBorderPoint(Bounds bnd, Vector2 pos)
	{
		if(pos.x <= bnd.center.x - bnd.extents.x)
		{
			pos.x = bnd.center.x - bnd.extents.x;
		}
		else
		if(pos.x >= bnd.center.x + bnd.extents.x)
		{
			pos.x = bnd.center.x + bnd.extents.x;
		}

		if(pos.y <= bnd.center.y - bnd.extents.y)
		{
			pos.y = bnd.center.y - bnd.extents.y;
		}
		else
		if(pos.y >= bnd.center.y + bnd.extents.y)
		{
			pos.y = bnd.center.y + bnd.extents.y;
		}

		return pos;
	}

	/// <summary>
	/// Returns the first zone whose bounds contain pos, or null when zones were never fetched or
	/// nothing matches; null entries are skipped with a warning.
	/// </summary>
	public BoxCollider2D getZoneCrossingPoint(Vector2 pos)
	{
		if(zones == null)
			return null;

		for(int i = 0; i < zones.Length; i++)
		{
			if(zones[i] == null)
			{
				Debug.LogWarning("<CameraDragZone> A zone is null in array ?");
				continue;
			}

			if(zones[i].bounds.Contains(pos))
			{
				return zones[i];
			}
		}

		return null;
	}

	public bool hasZones()
	{
		return zones.isNullOrEmpty() == false;
	}
		

	/// <summary>
	/// Switches only input response: drag and pinch gestures. By contrast, toggle also stops
	/// following and pinch updates.
	/// </summary>
	public void toggleInteractivity(bool flag)
	{
		drag.toggle(flag);
		pinch.toggleInteractivity(flag);
	}

	public void toggle(bool flag)
	{
		drag.toggle(flag);
		follow.enabled = flag;
		pinch.enabled = flag;
	}


	//================================================================================
	// utils

	/// <param name="sizeRatio">between 0.01 and 10</param>
	public void setZoomLevel(float sizeRatio)
	{
		// For example, ratio 0.5 gives size 5.12 before adaptResolution may enlarge it.
		cam.orthographicSize = computeZoomLevel(sizeRatio);
		adaptResolution();
	}


	public static void setupObjectInFrontOfCamera(Transform target)
	{
		// make the image between the camera and the background

		CameraBase cam = CameraBase.get();
		Vector3 pos = cam.transform.position;
		// Copies the camera's x and y but keeps the target's own depth.
		pos.z = target.position.z;

		target.position = pos;
	}


	/// get -prefered- camera reference
	public static CameraBase get()
	{
		// Caches the first CameraBase found; Unity's null check also reports a destroyed manager
		// as null, which triggers a new search.
		if(manager == null)
		{
			manager = FindObjectOfType<CameraBase>();
		}

		return manager;
	}


	//================================================================================
	// utils

	public class CameraBounds
	{
		// reference
		protected Camera camera;
		protected Vector3 cameraBotLeft = Vector3.zero;
		protected Vector3 cameraTopRight = Vector3.zero;

		// output
		public float width;
		public float height;

		public CameraBounds(Camera camera)
		{
			this.camera = camera;
		}

		public void updateCameraBoundSize()
		{
			Vector3 testPoint = Vector3.zero;
			// ScreenToWorldPoint takes z as the distance from the camera; negating the camera's z
			// targets the z = 0 plane for a camera looking along +z.
			testPoint.z = -camera.transform.position.z;

			testPoint.x = testPoint.y = 0f;
			cameraBotLeft = camera.ScreenToWorldPoint(testPoint);

			testPoint.x = Screen.width;
			testPoint.y = Screen.height;
			cameraTopRight = camera.ScreenToWorldPoint(testPoint);

			// For an orthographic camera this is 2 x size x aspect wide; for example, size 10.24
			// on a 16:9 screen gives about 36.4 x 20.48.
			width = cameraTopRight.x - cameraBotLeft.x;
			height = cameraTopRight.y - cameraBotLeft.y;
		}

		public override string ToString()
		{
			return width + " x " + height;
		}
	}


	//================================================================================
	// utils

	public static float computeZoomLevel(float sizeRatio)
	{
		return cameraOrthoSize * sizeRatio;
	}

	/// adapt to device ratio if needed
	public void adaptResolution()
	{
		// For example, a portrait ratio of 0.5 with size 5.12 shows 5.12 units across, below
		// minWidth 10, so the size becomes 10 / (2 x 0.5) = 10.
		float ratio = (float)Screen.currentResolution.width / Screen.currentResolution.height;

		if(cam.orthographicSize * 2f * ratio < minWidth)
		{
			cam.orthographicSize = minWidth / (2f * ratio);
		}

		// Mirrors the final size onto the input bridge's camera so both cameras share one scale.
		InputTouchBridge.get().getInputCamera().orthographicSize = cam.orthographicSize;
	}
}
