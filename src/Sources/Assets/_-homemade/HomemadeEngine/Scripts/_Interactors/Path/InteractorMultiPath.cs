using UnityEngine;

/// <summary>
/// The finger first picks one of endPositions by direction, then drags range progress along it.
/// Released near home, it springs back toward the start.
/// </summary>
public class InteractorMultiPath : InteractorBase
{

	private const float arcAngleStep = 10f;
	private const float minAngleBestCandidate = 0f;
	private const float maxAngleBestCandidate = 180f;

	// actual path to walk
	private Vector3? endPosition; // current path

	public Vector3 startPosition = Vector3.zero;
	public Vector3[] endPositions = new Vector3[0];

	public float evaluationRadius = 0.1f; // distance before looking for a path matching movement dir
	public float safeSpringRadius = 0.2f; // distance before symbol pos is protected against bad user finger release
	public float springPower = 8f;

	[Range(0,180)]
	public float allowedAngleDirection = 45f; // angle max between path direction and fromStartToFinger looking dir/

	// for the init/reboot part, data is ready
	private Vector2 fingerStartPosition = new Vector2();

	protected override void onNewTouchOver(){

		base.onNewTouchOver();

		fingerStartPosition = _finger.worldPosition2;

	}

	protected override void update_finger(){

		base.update_finger();

		// search for valid path
		// search if path validated otherwise
		if(!endPosition.HasValue){
			// No path is chosen until the finger has moved beyond evaluationRadius from where it
			// touched.
			if ( Vector2.Distance(fingerStartPosition,_finger.worldPosition2) > evaluationRadius) {
				Vector2 dynamicDir = _finger.worldPosition2 - fingerStartPosition;

				int idx = -1;
				float angleIdx = maxAngleBestCandidate;

				// An allowedAngleDirection of 0 or 180 disables the limit, so the closest
				// direction wins.
				bool useMaxAngleCheck = ( allowedAngleDirection > 0 && allowedAngleDirection < maxAngleBestCandidate);

				for (int i = 0; i < endPositions.Length; i++)
				{
					// endPositions are local offsets, turned into world directions so the choice
					// follows the object's rotation.
					float ang = Vector2.Angle(transform.TransformVector(  endPositions[i] ), dynamicDir);
					if ( ang < angleIdx){

						if ( !useMaxAngleCheck || ang < allowedAngleDirection)
						{
							idx = i;
							angleIdx = ang;
						}

					}
				}

				if(idx > -1){
					endPosition = endPositions[idx];
				}else{
					// Releases the finger when no path lies within the allowed angle.
					releaseMyFinger();
				}
			}
		}

		// evaluattion on course
		if ( endPosition.HasValue ) {

			Vector2 fDel = MathTools.v2Project( _finger.deltaPosition, endPosition.Value );

			// Adds the finger movement projected on the path, as a fraction of the path length,
			// signed by direction and scaled by GameTime.deltaTime.
			range.incrementProgress(
				( fDel.magnitude / endPosition.Value.magnitude )
				* Vector2.Dot( fDel.normalized , endPosition.Value.normalized)
				* GameTime.deltaTime
			);

			// Back at zero progress, the path is freed so a new direction can be chosen.
			if ( range.isEmpty() ){
				endPosition = null;
			}

		}

	}

	// release the path if target is near enougth for not hurting user interacting

	protected override void update_noFinger(){
		base.update_noFinger();

		if ( endPosition.HasValue ){

			float disToHome = Vector2.Distance(transform.position , target.position);
			if ( disToHome < safeSpringRadius ){
				// Progress shrinks by the larger of a constant rate and a rate proportional to
				// progress, so the return does not stall near zero.
				float toEndPostionWithDistance = GameTime.deltaTime / endPosition.Value.magnitude / springPower;
				range.incrementProgress(
					-Mathf.Max(
						toEndPostionWithDistance,
						range.getProgress() * GameTime.deltaTime * springPower
					)
				);
			}



			if ( range.isEmpty() ){
				endPosition = null;
			}

		}
	}

	protected override void updateSymbol(){
		base.updateSymbol();
		if ( endPosition.HasValue ){
			target.position = transform.TransformPoint( endPosition.Value * range.getProgress());
		}else{
			target.position = transform.position;
		}
	}




}
