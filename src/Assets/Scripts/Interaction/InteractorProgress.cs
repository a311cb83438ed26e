/*
 * Scrubs an animation by finger using momentum. Strokes along +x push momentum up, strokes in the
 * opposite direction push it down, and momentum is added to range progress each update while the
 * animation time follows progress. On release, or when the finger moves too fast, progress snaps
 * to 0 or 1 around the 0.5 limit.
 */
using UnityEngine;

public class InteractorProgress : InteractorBase
{

	public Animation controller;
	protected AnimationState stateAnimation;

	/// <summary>
	/// A higher weight gives smaller steps: 5000 changes momentum by 0.0002 per update, both when
	/// pushing and when decaying.
	/// </summary>
	public float objectWeight = 5000f;

	// in uniteSpeed / s
	private float moveAnimationMomentumFactorMax = 0.03f;
	private float animationMomentum = 0f;

	private float speedLimitFactor = 10f;

	protected string animName = "test_progress";

	private float limit = 0.500f;

	private Vector3 validDirection= new Vector3(1f,0f,0f);

	public override void engineSetupComplete ()
	{
		base.engineSetupComplete ();

		controller.Play();
		stateAnimation = controller["test_progress"];
		stateAnimation.speed = 0f;

		if (validDirection.magnitude == 0f)
			Debug.LogWarning("{InteractorProgress} valid direction magnitude is 0f");
	}

	private bool fingerAttached = false;

	protected override void onTouch (InputTouchFinger finger)
	{
		base.onTouch(finger);
		this._finger = finger;
		fingerAttached = true;
	}

	protected override void onRelease (InputTouchFinger finger)
	{
		InputTouchFinger mine = _finger;
		base.onRelease(finger);

		// Releases by other fingers are ignored. _finger is read before the base call so the
		// comparison uses the finger held on entry.
		if (finger != mine)
			return;
		
		onProcessRelease();

		this._finger = null;
	}

	protected override void updateEngine()
	{
		base.updateEngine();

		bool zeroMomentum = true;
		if (_finger != null && fingerAttached)
		{
			if (_finger.deltaPosition.magnitude != 0f)
			{
				updateMotion();
				zeroMomentum = false;
			}

			if (fingerAttached)
				range.setProgress(range.getProgress() + animationMomentum);
		}

		// Momentum decays toward 0 whenever the finger did not move this update, including while
		// it is held still, so progress slows to a stop.
		if (zeroMomentum)
			animationMomentum = Mathf.MoveTowards(animationMomentum, 0f, 1f / objectWeight);

		setAnimationProgress(getProgress());
	}

	private void updateMotion ()
	{
		if (_finger.deltaPosition.magnitude != 0f)
		{
			Vector3 delta = _finger.deltaPosition.normalized;
			float angle = Vector3.Angle(validDirection, delta);
			int dt = 0;
			// Only strokes within 10 degrees of validDirection or of its opposite count; sideways
			// strokes leave momentum unchanged.
			if (angle  < 10f)
				dt = 1;
			else if (angle > 170f)
				dt = -1;

			float margin = _finger.getMomentumAverage();
			if (margin > speedLimitFactor)
			{
				onProcessRelease();
				Debug.Log("{InterProgress} BREAK");
				return;
			}

			animationMomentum += (1f / objectWeight * dt);
			animationMomentum = Mathf.Clamp(animationMomentum, -moveAnimationMomentumFactorMax, moveAnimationMomentumFactorMax);

		}
	}

	private void onProcessRelease ()
	{
		// en fonction de l'interupteur, envois soit une actione,
		if (getProgress() < limit)
		{
			range.setProgress(0f);
		}
		else
		{
			range.setProgress(1f);
		}
		fingerAttached = false;
	}

	private void setAnimationProgress (float perc)
	{
		controller["test_progress"].time = stateAnimation.length * perc;
	}

	public override string toString ()
	{
		string res = base.toString();
		res +="\nmomentum " + animationMomentum;
		return res;
	}
}
