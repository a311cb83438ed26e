using UnityEngine;

[ObsoleteComponent ("Utilisez InteractorPathDrag")]
public class InteractorPath : InteractorPoints {

	[Range(0,1)]
	public float ratio; // [0;1] progression in itinerary "segment[_progressIndex],segment[_progressIndex+1]"

	private Vector2 projection; // projection de point de curseur sur la ligne (_path[0] ; _path[1])
	private int _progressIndex; //    index global du segment progressant
	private Vector2 fingerOffset; // quand on attrape le finger on le recentre
	private Vector2 fingerOldPosition;
		// caching finger position for compairing delta finger movement
	private Vector2 u = Vector3.zero; // sh-orten db var
	private Vector2 v = Vector3.zero; // sh-orten dbl var

	/** Interface
	*	@description:
	*		Public API
	**/

	public override void reboot(){
		base.reboot();
		update_moved();
		updateSymbol();
	}

	public override void setTarget(Transform newTarget){
		base.setTarget(newTarget);
		reboot();
	}

	/** Setups
	*	@description:
	*		Start methods
	**/

	protected override void onNewTouchOver(){
		base.onNewTouchOver();
		// Reset first, so a missing target leaves the offset at zero.
		fingerOffset.x = fingerOffset.y = 0f;
		if(target != null){
			fingerOffset = target.InverseTransformPoint(_finger.worldPosition);
		}
	}

	/** Updating
	*	@description:
	*		update methods
	*
	* */

	protected override void update_finger(){
		base.update_finger();

		if(pts.Length <= 0){
			return;
		}


		// moved ?
		if(fingerOldPosition != getFingerPosition()){
			update_moved();
			LogHomo.interactor("moved finger",this);
		}


		// update with new infos
		updateSymbol();

	}
	/*
	 * finger moved => discover projection
	 * */
	protected void update_moved() {

		// Steps segments before solving, then copies ratio into range, which updateSymbol reads.
		checkNextStep();

		range.setProgress(ratio);

		fingerOldPosition = getFingerPosition();

	}

	/// <summary>
	/// Without a finger the target's own position is used, so reboot projects the target onto the
	/// path.
	/// </summary>
	protected Vector2 getFingerPosition(){
		if(_finger == null){
			return target.transform.position;
		}else{
			return _finger.worldPosition;
		}
	}

	/**
	 * find projection on current projection
	 * @prereq : _progressIndex is valid
	 * */
	protected void solveProjection(){

		Vector2 origin = getSegmentOrigin(_progressIndex);
		Vector2 destination = getSegmentDestination(_progressIndex);
		Vector2 touchPos = getFingerPosition();

		Vector2 compairedFingerPos = touchPos - fingerOffset;

		u = destination - origin;
		v = compairedFingerPos - origin;


		// find

		projection = Vector2.Dot(u,v) / Vector2.Dot(u,u) * u;
		solveRatio();

	}

	// projection to ratio

	protected void solveRatio(){

		// The sign of d makes points behind the origin negative, and the clamp turns them into 0;
		// for example, (3,0) on u (4,0) gives 0.75.
		float d = Vector2.Dot(u.normalized,projection.normalized);

		ratio = (projection.magnitude / (u.magnitude * Mathf.Sign(d) ) );

		ratio = Mathf.Clamp01(ratio);

	}

	/*
	 * Step from a point to an other
	 * */

	protected void checkNextStep(){

		// Steps on the previous ratio before the new projection, so reaching an end moves at most
		// one segment per update.
		if(ratio >= 1){
			nextStep(1); // next step
		}else if(ratio <= 0){
			nextStep(-1); // previous step
		}

		// projection solver
		solveProjection();

	}

	/**
	 * origin = origin progress of complete progression
	 * destination : destination progress of complete progression
	 * */
	protected float getCurrentOverallProgress(){
		float current = 0f;
		float itinaryLength = 0f;
		float currentSegmentLength = 0f;
		for (int i = 0; i < pts.Length - 1; i++) {
			currentSegmentLength = (pts[i+1]-pts[i]).magnitude;
			if(i < _progressIndex){ // full progress. unactivated
				current += currentSegmentLength;
			}else if(i == _progressIndex){ // current segment
				current += currentSegmentLength * ratio;
			}
			itinaryLength += currentSegmentLength;
		}
		return current / itinaryLength;
	}

	/** One symbol updater
	 * */

	[ContextMenu("update symbol")]
	protected override void updateSymbol(){
		base.updateSymbol();

		if(target == null){
			return;
		}

		if(pts.Length <= 0){
			return;
		}


		Vector2 dir = getSegmentDestination(_progressIndex) - getSegmentOrigin(_progressIndex);

		float f = range.getProgress();

		Vector3 p = getSegmentOrigin(_progressIndex) + dir * f;
		p.z = target.position.z;
		target.position = p;

	}

	// step an index player : user Step
	protected void nextStep(int step){
		// The index stays within 0..pts.Length-2, the start of the last segment. Going back starts
		// the segment at ratio 1, going forward at 0.
		_progressIndex += step;
		_progressIndex = Mathf.Clamp(_progressIndex,0,pts.Length - 2);

		if ( step <= 0){
			ratio = 1f;
		}else if(step >= 1){
			ratio = 0f;
		}

		solveProjection();
	}

	/** Rendering
	*	@description:
	*		no comments needed
	* */

	protected override void drawGizmos(bool isSelected){
		base.drawGizmos(isSelected);
		if(pts == null){
			return;
		}
		if(pts.Length <= 1){
			return;
		}

		Gizmos.DrawCube(getSegmentOrigin(_progressIndex)	,Vector3.one * gizmoPointSize);
		Gizmos.DrawCube(getSegmentDestination(_progressIndex)	,Vector3.one * gizmoPointSize);

		// The projection point exists only while playing.
		if(!Application.isPlaying){return;}
		Gizmos.color = Color.yellow;

		Gizmos.DrawSphere(projection	,gizmoPointSize);

	}

	[ContextMenu("project to path")]
	protected void context_projectToPath(){
		update_moved();
		updateSymbol();
	}

	public override string toString(){
		info = base.toString();

		info += "\nidx = "+_progressIndex;
		info += "\nratio = "+ratio+" / "+range.getProgress();
		for (int i = 0; i < _colliders.Length; i++)
		{
			info += "\n  [c]"+_colliders[i].gameObject.name;
		}
		info += "\n"+fingerOldPosition;
		info += "\n"+_finger;
		return info;
	}

}
