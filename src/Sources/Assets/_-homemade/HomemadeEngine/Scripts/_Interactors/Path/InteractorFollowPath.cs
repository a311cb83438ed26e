/*
 * Moves the target along the polyline pts one segment at a time. The target advances or goes back
 * depending on how well the direction from the target to the finger lines up with the current
 * segment.
 */
using UnityEngine;

public class InteractorFollowPath : InteractorPoints {

	private int pathIdx; // segment number
	private float progress;

	protected override void update_finger(){
		base.update_finger();
		float dir = Vector3.Dot( ( _finger.worldPosition - target.transform.position).normalized, getSegment(pathIdx).normalized);
		progressOnPath(dir);

	}

	protected void progressOnPath(float dir){

		// The dot of two unit vectors lies in [-1,1], so progress changes by at most 4 per second,
		// and a segment takes at least a quarter second to cross.
		progress += Time.deltaTime * dir * 4f;
		progress = Mathf.Clamp01(progress);

		// Reaching an end moves to the neighbouring segment and restarts at its near end. The last
		// segment index is pts.Length - 2, and on the first or last segment progress stays clamped
		// instead.
		if ( progress >= 1 && pathIdx < pts.Length - 2){
			pathIdx++; progress = 0f;
		}else if ( progress <= 0 && pathIdx > 0){
			pathIdx--; progress = 1f;
		}

		if ( pathIdx < 0 ){
			pathIdx = 0;
		}

		target.transform.position = getPositionOnPath(pathIdx,progress);

	}

	protected Vector2 getPositionOnPath(int segm,float prg){
		Vector2 dir = getSegment(segm);
		dir *= prg;

		return getSegmentOrigin(segm) + dir;
	}

}
