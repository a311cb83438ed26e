using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A polyline of local points; progress 0..1 is the fraction of total world arc length along it.
/// </summary>
public class InteractorPoints : InteractorBase
{
	// cst use in gizmo
	protected const float gizmoPointSize = 0.1f;

	// stored positions
	public Vector2[] pts = new Vector2[0];
	// store the distance between two points
	protected float[] segmentsLength = new float[0];

	protected float pathLength;

	public float touchRange = 3f;

	#region build, modifier pour le path

	protected override void build ()
	{
		base.build ();

		computeSegmentsLength();
	}



	public void reBuild()
	{
		// Nulling forces computeSegmentsLength to allocate a fresh array.
		segmentsLength = null;


		computeSegmentsLength();
	}

	#endregion

	public void setPoints (Vector2[] points)
	{
		// Keeps the caller's array and does not recompute lengths; reBuild does that.
		this.pts = points;
	}

	public void setPoints (Vector3[] points)
	{
		// z is dropped in the Vector3 to Vector2 conversion. Segment lengths are not updated here.
		if (this.pts.Length != points.Length)
			System.Array.Resize(ref this.pts, points.Length);

		for (int i = 0; i < pts.Length; i++) 
		{
			pts[i] = points[i];
		}
	}

	#region interactor method



	/// <summary>
	///  calcul de la longueur des segments entre les points et de la longueur du chemin
	/// </summary>
	protected void computeSegmentsLength()
	{
		// n points give n - 1 segments. With an empty pts the size is -1 and allocation throws.
		if (segmentsLength == null || segmentsLength.Length != pts.Length - 1)
			segmentsLength = new float[pts.Length - 1];

		pathLength = 0f;

		for (int i = 0; i < segmentsLength.Length; i++) 
		{
			// Lengths are in world units, so they go stale if the transform's scale changes.
			segmentsLength[i] 	= Vector2.Distance(getSegmentOrigin(i), getSegmentDestination(i));
			pathLength 			+= segmentsLength[i];
		}
	}

	#region getters

	public Vector2 getSegment (int segmentIndex)
	{
		return getSegmentDestination(segmentIndex) - getSegmentOrigin(segmentIndex);
	}

	public Vector2 getSegmentOrigin (int segmentIndex)
	{
		return getPosition(segmentIndex);
	}

	public Vector2 getSegmentDestination (int segmentIndex)
	{
		return getPosition(segmentIndex + 1);
	}

	public Vector2 getCurrentPosition ()
	{
		return getPosition(range.getProgress());
	}

	public Vector2 getPosition (int pointIndex )
	{
		return transform.TransformPoint(pts[pointIndex]);
	}


	public Vector2 getSegmentPosition (int segmentIndex, float segmentProgression)
	{
		return Vector2.Lerp( getSegmentOrigin(segmentIndex), getSegmentDestination(segmentIndex), segmentProgression);
	}

	/// <summary>
	///  renvois la position sur le chemin en fonction du pourcentage
	/// </summary>
	/// <returns>The position.</returns>
	/// <param name="progression">Progression.</param>
	public Vector2 getPosition (float progression)
	{
		// With segment lengths 2 and 6 (path 8), progression 0.5 is 4 units along: segment 1 at
		// ratio (4 - 2) / 6 = 1/3.
		int segmentIndex = getSegmentIndex(progression);

		return getSegmentPosition(segmentIndex, getSegmentProgressionRatio(segmentIndex, progression));
	}

	public float getSegmentProgressionRatio (int segmentIndex, float progress)
	{
		int progressSegment = getSegmentIndex(progress);

		// Segments before the one holding progress count as full, and those after as empty.
		if (segmentIndex < progressSegment)
			return 1f;
		else if (segmentIndex > progressSegment)
			return 0f;

		float segmentAdvancement 	= getPathLength(segmentIndex);
		float currentAdvancement 	= progress * getPathLength() - segmentAdvancement;

		return currentAdvancement / getSegmentLength(segmentIndex);
	}

	public float getSegmentProgressionRatio (int segmentIndex)
	{
		return getSegmentProgressionRatio(segmentIndex, getProgress());
	}

	public int getCurrentSegmentIndex ()
	{
		return getSegmentIndex(getProgress());
	}
	/// <summary>
	///  renvois l'index du segment en fonction du progression
	/// </summary>
	/// <returns>The index ratio.</returns>
	public int getSegmentIndex (float progression)
	{
		int i = 0;
		// Stops at the first segment start at or past progression. On an exact boundary such as
		// 0.25 in the example above, it returns the earlier segment at ratio 1.
		for (float advencement = 0f; i < segmentsLength.Length && advencement < progression; advencement +=  getSegmentLength(i) / getPathLength(), i++)
			;

		// Progression 0 leaves i at 0; the clamp maps that to segment 0.
		return Mathf.Clamp(i - 1, 0, int.MaxValue);
	}

	public float getSegmentLength (int segmentIndex)
	{
		return segmentsLength[segmentIndex];
	}

	public float getPathLength ()
	{
		return pathLength;
	}

	public float getPathLength (int indexPoint)
	{
		// Sum of the segment lengths before point indexPoint, so 0 for the first point.
		float res = 0f;
		for (int i = 0; i < indexPoint; i++) 
		{
			res += segmentsLength[i];
		}

		return res;
	}

	public int getNearestPoint (Vector2 position, float maxDist = 1000f, int[] excudedIndexs = null)
	{
		// Returns -1 when no point is closer than maxDist. The comparison is strict, and on a tie
		// the earlier index wins.
		int index = -1;
		for (int i = 0; i < pts.Length; i++) 
		{
			if (excudedIndexs != null && excudedIndexs.contains(i))
				continue;

			if (Vector2.Distance(position, getWorldPts(i)) < maxDist)
			{
				maxDist = Vector2.Distance(position, getWorldPts(i));
				index = i;
			}
		}

		return index;
	}
	/// <summary>
	/// Renvois le ratio en fonction d'un index de point
	/// </summary>
	/// <returns>The index ratio.</returns>
	/// <param name="ind">Ind.</param>
	public float getIndexRatio (int ind)
	{
		float currentLength 	= 0f;

		for (int i = 0; i < ind; i++) 
		{
			currentLength 	+= segmentsLength[i];
		}

		// InverseLerp clamps to 0..1 and yields 0 when pathLength is 0.
		return Mathf.InverseLerp(0f, pathLength, currentLength);
	}

	public float getIndexRatio (int previousIndex, int nextIndex, Vector2 position)
	{
		// Distance into the previous-to-next segment, as a fraction of the whole path, added to
		// the ratio at previousIndex.
		float nextRatio 		=	Vector2Extensions.
			inverseLerp(getWorldPts(previousIndex), getWorldPts(nextIndex), position)
				* (getWorldPts(previousIndex) - getWorldPts(nextIndex)).magnitude / pathLength;

		nextRatio += getIndexRatio(previousIndex);

		return nextRatio;
	}

	/// <summary>
	///  renvois le ratio le plus proche de la position sur le chemin
	/// </summary>
	/// <returns>The position nearest ratio.</returns>
	/// <param name="point">Point.</param>
	public float getPositionNearestRatio (Vector2 point, bool instantMove = false)
	{
		// Unless instantMove is set, candidate segments are tried nearest-point first, excluding
		// one point per pass. The search keeps going while the candidate is not adjacent to the
		// current segment, or the finger is outside touchRange of both current endpoints. This
		// path reads _finger, so a finger must be held.
		int[] seg;
		int current = getCurrentSegmentIndex();
		List<int> exceptions = new List<int>();
		bool loop = false;
		do
		{
			// Once every point is excluded, it falls back to the current segment.
			if (exceptions.Count == pts.Length)
			{
				seg = new int[]{current, current + 1};
				break;
			}
			seg = getSegment(point, exceptions.ToArray());
			if (instantMove)
				break;

			exceptions.Add(getNearestPoint(point, 1000f, exceptions.ToArray()));
			loop = !(seg[0] == current || seg[0] == current + 1 || seg[0] == current - 1 );

			if (current != seg[0]
				&& !(Vector2.Distance(getWorldPts(current), _finger.worldPosition2) < touchRange)
				&& !(Vector2.Distance(getWorldPts(current+1), _finger.worldPosition2) < touchRange))
				loop = true;
		}
		while (loop);

		return getIndexRatio(seg[0], seg[1], MathTools.projectPointOnSegment2D( getWorldPts(seg[0]), getWorldPts(seg[1]), point));
	}

	/// <summary>
	///  S' il existe bien un point le plus proche de la reference, renvois vrai et va a cet index
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="maxDist">Max dist.</param>
	public bool goToNearestPoint (Vector2 pos, float maxDist)
	{
		// recupère le point le plus proche
		int nearest = getNearestPoint(pos, maxDist);

		// si c'est le point invalide, on renvois faux
		if (nearest == -1)
		{
			return false;
		}

		// sinon on va au point le plus proche et on renvois vrai
		setProgress( getIndexRatio(nearest));

		return true;
	}
		

	/// <summary>
	///  renvois si un point est proche du path ou d'un des points, distance = range
	/// </summary>
	/// <returns><c>true</c>, if point near path was ised, <c>false</c> otherwise.</returns>
	/// <param name="point">Point.</param>
	/// <param name="range">Range.</param>
	public bool isPointNearPath (Vector2 point, float range)
	{
		// vérifie la proximité du point avec tous les points du chemin
		for (int i = 0; i < pts.Length; i++) 
		{
			if (Vector2.Distance(point, getWorldPts(i)) <= range)
			{
				return true;
			}
		}

		// récupère le segment le plus proche d'un point
		int[] nearSegment 	= getSegment(point);
		int src 			= nearSegment[0];
		int dst 			= nearSegment[1];

		// si le point est proche d'une section
		if (isPointNearSegment(point, getWorldPts(src), getWorldPts(dst), range))
		{
			return true;
		}

		// sinon on renvois faux car le point est trop loin des points du segment et du segment
		return false;
	}

	public bool isPointNearSegment (Vector2 point, Vector2 S0, Vector2 S1, float range = 1000f)
	{
		Vector2 projection = MathTools.projectPointOnSegment2D(S0, S1, point, false);
		return Vector2.Distance(point, projection) <= range;
	}

	public bool attachToSegment (Vector2 point, float range = 1000f)
	{
		if (isPointNearPath(point, range))
		{
			// instantMove takes the first nearby segment, so no finger is needed.
			setProgress(getPositionNearestRatio(point, true), true);

			return true;

		}

		return false;
	}
	/// <summary>
	/// Renvois l'index des deux segments dans lequel la position se trouve
	/// </summary>
	/// <returns>The segment.</returns>
	/// <param name="point">Point.</param>
	public int[] getSegment (Vector2 point, int[] excudedIndexs = null)
	{
		// récupère le point le plus proche du point
		int nearestIndex = getNearestPoint(point,1000f, excudedIndexs);

		// si l'index le plus proche est le point 0
		if (nearestIndex == 0)
		 	return new int[]{0, 1};
		// sinon si le point est le dernier point
		else if (nearestIndex == pts.Length - 1)
			return new int[]{pts.Length-2 , pts.Length - 1};

		// sinon, on recupère le point d'avant, le point le plus proche et le point d'après
		Vector2 previousPoint 	= getWorldPts(nearestIndex - 1);
		// The neighbour whose direction from the nearest point makes the smaller angle with the
		// query point gives the segment. End points always use the first or last segment. At least
		// two points are needed.
		Vector2 currentPoint  	= getWorldPts(nearestIndex);
		Vector2 nextPoint 		= getWorldPts(nearestIndex + 1);

		// on regarde l'angle entre le segment du point le plus proche et le point d'avant et on fait de même pour le point d'apres
		// enssuite on renvois un tableau des index du segment le plus proche

		int nextSeg = (Vector2.Angle(point - currentPoint, previousPoint - currentPoint) < Vector2.Angle(point - currentPoint, nextPoint - currentPoint))
			?	nearestIndex - 1
				: 	nearestIndex + 1;

		int nearestTemp = nearestIndex;

		nearestIndex = Mathf.Min(nearestIndex, nextSeg);
		nextSeg = Mathf.Max(nearestTemp, nextSeg);

		// Indices are returned in ascending order.
		return new int[]{nearestIndex, nextSeg};
		
	}
	#endregion

	protected Vector2 getWorldPts (int index)
	{
		return transform.TransformPoint(pts[index]);
	}

	public int getNearestIndex (float progress)
	{
		// Rounds the ratio within the segment: 0.4 gives the segment's start index and 0.6 gives
		// the next one.
		return getSegmentIndex(progress) + (int)Mathf.Round(getSegmentProgressionRatio(getSegmentIndex(progress), progress));
	}
		
	#endregion
}
