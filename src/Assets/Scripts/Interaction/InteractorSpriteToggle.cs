/*
 * Sets progress to 1 while touched and to 0 on release, and shows onSprite only when progress is
 * at least 1, offSprite otherwise.
 */
using UnityEngine;

public class InteractorSpriteToggle : InteractorBase
{
	public SpriteRenderer offSprite, onSprite;

	protected override void onTouch (InputTouchFinger finger)
	{
		base.onTouch (finger);
		range.setProgress( 1f );
	}

	protected override void onRelease (InputTouchFinger finger)
	{
		base.onRelease (finger);
		range.setProgress( 0f );
	}

	protected override void updateSymbol ()
	{
		float ac = range.getProgress();
		if (ac >= 1f)
		{
			offSprite.enabled = false;
			onSprite.enabled = true;
		}
		else
		{
			offSprite.enabled = true;
			onSprite.enabled = false;
		}
	}

}
