/*
 * Lets a finger drag a target inside a rectangle and reports, as range progress, how far it has
 * moved toward one chosen side. While held, the target eases toward the finger and is clamped to
 * the box. Touching any edge other than the chosen side releases the finger. With no finger, the
 * target glides back from its release point to its start. The box is read in world space, or in
 * this object's local space when isLocal is set, and each check converts positions to match.
 */
using UnityEngine;
using System;

public class InteractorInBoxSide : InteractorBase
{
	// constante
	private enum Side {Top, Bottom, Right, Left}

	// references
	[SerializeField] private Rect box;
	[SerializeField] private Side side_wanted;
	[SerializeField] private bool isLocal;

	// var random
	private float progress;
	private Vector3 initPos;
	private Vector3 releasePos;

	[Range(0f,20f)][SerializeField] private float speed_follow = 1f;
	[Range(0f,20f)][SerializeField] private float speed_return = 1f;
	private float timer_return = 0f;

	protected override void drawGizmos(bool isSelected)
	{
		base.drawGizmos(isSelected);

		if (isSelected)
		{
			Gizmos.color = Color.green;
			if (target != null)
			{
				Gizmos.DrawSphere(target.position, 0.1f);
			}

			Gizmos.color = new Color(1f, 0f, 0f, 0.1f);
			if (!isLocal)
				Gizmos.DrawCube(box.center, box.size);
			else
			{
				if (target != null)
				{
					Gizmos.color = Color.red;
					Vector2 origin 	= (Vector2)transform.TransformPoint(box.min);
					Vector2 right 	= (Vector2)transform.TransformPoint(new Vector2(box.xMax, box.yMin));
					Vector2 up 		= (Vector2)transform.TransformPoint(new Vector2(box.xMin, box.yMax));
					Vector2 end 	= (Vector2)transform.TransformPoint(box.max);
					Gizmos.DrawLine(origin	, right);
					Gizmos.DrawLine(origin	, up);
					Gizmos.DrawLine(end		, right);
					Gizmos.DrawLine(end		, up);
				}
			}
		}
	}

	#region engine

	protected override void engineSetupOnce()
	{
		base.engineSetupOnce();
		if (target!=null)
		{
			initPos = target.position;
		}

		releasePos = initPos;

		if (!isInBox(initPos))
		{
			Debug.LogWarning(GetType()+" | Please place the target inside the box:"+this, this.gameObject);
		}
	}

	protected override void onReleaseMyFinger()
	{
		base.onReleaseMyFinger();

		timer_return = 0f;
		releasePos = target.position;
	}

	protected override void updateEngine()
	{
		base.updateEngine();
		UpdateRange();
	}

	protected override void update_noFinger()
	{
		base.update_noFinger();

		if (target.position != initPos)
		{
			// Lerp clamps its factor at 1, so the target lands on initPos once timer_return
			// reaches 1. With speed_return 1, that takes one unit of GameTime.
			timer_return += GameTime.deltaTime * speed_return;
			target.position = Vector3.Lerp(releasePos, initPos, timer_return);
		}
	}

	protected override void update_finger()
	{
		base.update_finger();
		DragTarget();

		// DragTarget clamps the target onto the box edges, and isInBox treats the unwanted edges
		// as outside, so reaching one of them drops the finger.
		if (!isInBox(target.position))
		{
			releaseMyFinger();
		}
			
	}

	private void DragTarget()
	{
		Vector3 nextPos = _finger.worldPosition;
		nextPos.z = target.position.z;
		Vector3 pos = Vector3.Lerp(target.position, nextPos, GameTime.deltaTime * speed_follow);

		if (isLocal)
		{
			// Clamping happens in the box's own space so a rotated or scaled local box is
			// respected; the result is then mapped back to world space.
			pos = transform.InverseTransformPoint(pos);
		}

		pos.x = Mathf.Clamp(pos.x, box.xMin, box.xMax);
		pos.y = Mathf.Clamp(pos.y, box.yMin, box.yMax);

		if (isLocal)
		{
			pos = transform.TransformPoint(pos);
		}

		target.position = pos;
	}

	private bool isInBox(Vector3 pos)
	{
		if (isLocal)
		{
			pos = transform.InverseTransformPoint(pos);
		}

		// Each case leaves out the bound of the wanted side, so that side still counts as inside
		// while the other three edges are exclusive. Rounding to two decimals makes a point
		// clamped onto an edge compare equal to that edge. For example, with Bottom, xMin 0 and
		// xMax 2, an x of 2 fails 2 < 2 and the finger is released, while a y at yMin still
		// passes.
		switch(side_wanted)
		{
		case Side.Bottom:
			return Math.Round(pos.x, 2) < Math.Round(box.xMax, 2) && Math.Round(pos.x, 2) > Math.Round(box.xMin, 2) && Math.Round(pos.y, 2) < Math.Round(box.yMax, 2);
		case Side.Top:
			return Math.Round(pos.x, 2) < Math.Round(box.xMax, 2) && Math.Round(pos.x, 2) > Math.Round(box.xMin, 2) && Math.Round(pos.y, 2) > Math.Round(box.yMin, 2);
		case Side.Right:
			return Math.Round(pos.x, 2) > Math.Round(box.xMin, 2) && Math.Round(pos.y, 2) < Math.Round(box.yMax, 2) && Math.Round(pos.y, 2) > Math.Round(box.yMin, 2);
		case Side.Left:
			return Math.Round(pos.x, 2) < Math.Round(box.xMax, 2) && Math.Round(pos.y, 2) < Math.Round(box.yMax, 2) && Math.Round(pos.y, 2) > Math.Round(box.yMin, 2);
		}
		return false;
	}

	private void UpdateRange()
	{
		// Progress runs from 0 at the start to 1 at the wanted side, clamped. In world mode it is
		// measured from initPos: Top with initPos.y 1, yMax 3 and y 2 gives 0.5. In local mode it
		// is measured from the local origin: y 1.5 with yMax 3 gives 0.5.
		Vector3 pos = target.position;
		if (isLocal)
		{
			pos = transform.InverseTransformPoint(target.position);
		}
		switch(side_wanted)
		{
		case Side.Bottom:
			if (isLocal)
			{
				progress = Mathf.Clamp01(pos.y / box.yMin);
			}
			else
			{
				progress = Mathf.Clamp01((pos.y - initPos.y) / (box.yMin - initPos.y));
			}
			
			break;
		case Side.Top:
			if (isLocal)
			{
				progress = Mathf.Clamp01(pos.y / box.yMax);
			}
			else
			{
				progress = Mathf.Clamp01((pos.y - initPos.y) / (box.yMax - initPos.y));
			}
			break;
		case Side.Right:
			if (isLocal)
			{
				progress = Mathf.Clamp01(pos.x / box.xMax);
			}
			else
			{
				progress = Mathf.Clamp01((pos.x - initPos.x) / (box.xMax - initPos.x));
			}
			break;
		case Side.Left:
			if (isLocal)
			{
				progress = Mathf.Clamp01(pos.x / box.xMin);
			}
			else
			{
				progress = Mathf.Clamp01((pos.x - initPos.x) / (box.xMin - initPos.x));
			}
			break;
		}
		range.setProgress( progress );
	}

	private bool isSideReached()
	{
		switch(side_wanted)
		{
		case Side.Bottom:
			if (target.position.y == box.yMin)
			{
				return true;
			}
			break;
		case Side.Top:
			if (target.position.y == box.yMax)
			{
				return true;
			}
			break;
		case Side.Right:
			if (target.position.x == box.xMax)
			{
				return true;
			}
			break;
		case Side.Left:
			if (target.position.x == box.xMin)
			{
				return true;
			}
			break;
		}
		return false;
	}

	#endregion


}
