/*
 * Counts quick taps into a combo. A release counts only if the finger stayed within 1 unit of its
 * start and came before validationTapTime ran out. Each counted tap raises tapCount, sets progress
 * to 1, calls onTap and restarts the cooldown. When the cooldown runs out, the count and progress
 * return to 0.
 */
using UnityEngine;

[ObsoleteComponent("il faut pas utiliser ça, il faut mettre un InteracButton et utiliser la logique du PropInteractor sans range")]
public class InteractorTap : InteractorBase
{

	protected float validationTapTime 	= 0.2f;
	protected float timerValidation;

	public float timeBeforeTapCountReset 	= 0.001f;
	protected float timerCountCooldown;

	public System.Action<int> onTap;
	protected bool justTapped;

	protected int tapCount;

	protected Vector3 tapOrigin;

	#region engine

	public override void reboot()
	{
		base.reboot();
		// A negative cooldown means no combo reset is pending.
		this.timerCountCooldown = -1f;
		this.tapCount = 0;
	}

	protected override void updateEngine ()
	{
		base.updateEngine();

		if (timerValidation > 0f)
		{
			timerValidation -= GameTime.deltaTime;
		}

		// Skipping the cooldown for the update right after a tap keeps it intact for one update.
		// With the default 0.001, the combo then resets on the following update unless another tap
		// comes first.
		if (justTapped)
		{
			justTapped = false;
			return;
		}

		if (timerCountCooldown > 0f)
		{
			timerCountCooldown -= GameTime.deltaTime;
			if (timerCountCooldown <= 0f)
			{
				tapCount = 0;
				range.setProgress(0f);
				justTapped = false;

				LogHomo.interactor("{Tap} reset combo", this);
			}
		}

	}

	protected override void onNewTouchOver ()
	{
		base.onNewTouchOver ();

		timerValidation 	= validationTapTime;
		tapOrigin		 	= _finger.worldPosition;

		LogHomo.interactor("onTouchOver, tap, " + timerValidation+ " sec to release, finger id = "+ _finger.fingerId, this);
	}

	protected override void onReleaseMyFinger ()
	{
		LogHomo.interactor("onRelease", this);

		if (!_finger.hasStayedNearStartTouchPosition(1f))
		{
			LogHomo.interactor(this.name + " has moved too much, tap not registered", this);
			return;
		}

		// The timer stops counting once it is at or below 0, so only a value that went negative
		// rejects the tap.
		if (timerValidation < 0f)
		{
			LogHomo.interactor(this.name + " tapped but not fast enought", this);
			return;
		}

		tapCount++;
		justTapped = true;
		timerCountCooldown = timeBeforeTapCountReset;
		range.setProgress(1f);

		LogHomo.interactor(this.name + " tapped "+ tapCount +" (timer ? "+ timerValidation +")", this);

		if (onTap != null)
			onTap(tapCount);

	}
	#endregion

	public override string toString ()
	{
		this.info = base.toString();

		this.info += "\n time to release : "+timerValidation +" / "+ validationTapTime;
		this.info += "\n tap count ? " + tapCount;

		return this.info;
	}

	public float getTimeCoolDown()
	{
		return timerCountCooldown;
	}

	public int getTapCount ()
	{
		return tapCount;
	}

}
