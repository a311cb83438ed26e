/*
 * Bounding-box overlap queries between single 2D colliders and arrays of them, with an option to
 * ignore disabled colliders. The boundsOverlaps family compares world bounds on x and y only,
 * through overlaps2D. The boundsIntersects family uses Bounds.Intersects, which also compares z.
 * Searches stop at the first match.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Collider2DExtensions
{
	public static bool boundsOverlaps(this Collider2D lhc, Collider2D rhc)
	{
		return lhc.bounds.overlaps2D(rhc.bounds);
	}
	public static Collider2D boundsOverlaps(this Collider2D collider, Collider2D[] colliders, bool skipDisabledCollider)
	{
		// early return
		if (skipDisabledCollider && !collider.enabled)
		{
			// With skipping on, a disabled source collider matches nothing.
			return null;
		}

		for (int k = 0; k < colliders.Length; k++)
		{
			if (skipDisabledCollider && !colliders[k].enabled)
			{
				continue;
			}
			if (boundsOverlaps(collider, colliders[k]))
			{
				return colliders[k];
			}
		}
		return null;
	}
	public static Collider2D[] boundsOverlaps(this Collider2D[] lhc, Collider2D[] rhc, bool skipDisabledCollider)
	{
		List<Collider2D> collidersOverlapped = new List<Collider2D>(lhc.Length);
		for (int k = 0; k < rhc.Length; k++)
		{
			// Collects, for each collider in rhc, the first collider of lhc it overlaps. The
			// result can hold the same collider more than once and is never longer than rhc.
			Collider2D collider = boundsOverlaps(rhc[k], lhc, skipDisabledCollider);
			if (collider != null)
			{
				collidersOverlapped.Add(collider);
			}
		}
		return collidersOverlapped.ToArray();
	}
	public static bool boundsOverlapsCheck(this Collider2D[] lhc, Collider2D[] rhc, bool skipDisabledCollider)
	{
		for (int k = 0; k < lhc.Length; k++)
		{
			// The returned Collider2D converts to bool through UnityEngine.Object, true when one
			// was found.
			if (boundsOverlaps(lhc[k], rhc, skipDisabledCollider))
			{
				return true;
			}
		}
		return false;
	}
	public static Collider2D boundsIntersects(this Collider2D collider, Collider2D[] colliders, bool skipDisabledCollider)
	{
		if (skipDisabledCollider)
		{
			if (!collider.enabled)
			{
				return null;
			}
			for (int k = 0; k < colliders.Length; k++)
			{
				if (colliders[k].enabled)
				{
					if (colliders[k].bounds.Intersects(collider.bounds))
					{
						return colliders[k];
					}
				}
			}
		}
		else
		{
			for (int k = 0; k < colliders.Length; k++)
			{
				if (collider.bounds.Intersects(colliders[k].bounds))
				{
					return colliders[k];
				}
			}
		}
		return null;
	}
	public static bool boundsIntersects(this Collider2D[] collidersFrom, Collider2D[] collidersTo, out Collider2D colliderFrom, out Collider2D colliderTo, bool skipDisabledCollider)
	{
		for (int k = 0; k < collidersFrom.Length; k++)
		{
			colliderFrom = collidersFrom[k];
			colliderTo = boundsIntersects(colliderFrom, collidersTo, skipDisabledCollider);
			if (colliderTo != null)
			{
				return true;
			}
		}
		// On failure both out values are null; on success they hold the first pair found.
		colliderFrom = colliderTo = null;
		return false;
	}
	public static bool boundsIntersects(this Collider2D[] collidersFrom, Collider2D[] collidersTo, bool skipDisabledCollider)
	{
		for (int k = 0; k < collidersFrom.Length; k++)
		{
			if (collidersFrom[k].boundsIntersects(collidersTo, skipDisabledCollider) != null)
			{
				return true;
			}
		}
		return false;
	}
}
