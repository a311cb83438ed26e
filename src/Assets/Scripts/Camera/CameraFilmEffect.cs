/*
 * Cycles an overlay sprite: every timeBetweenChanges seconds of game time, it applies a random
 * flip, a different random sprite and a random horizontal offset around its starting local
 * position.
 */
using UnityEngine;

public class CameraFilmEffect : EngineObject
{
	public float maxOffsetX = 7f;
	[Range(0f, 2f)]
	public float timeBetweenChanges = 0.1f;

	public SpriteRenderer spriteRenderer;
	public Sprite[] images;


	//================================================================================
	// engine setups

	protected override void engineSetupOnce()
	{
		base.engineSetupOnce();

		// start renderer
		spriteRenderer.enabled = true;

		foreach(SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
		{
			sr.enabled = true;
		}

		// Captured once so offsets never accumulate; each jitter is relative to this point.
		originalLocalPos = transform.localPosition;
	}


	//================================================================================
	// updates

	private Vector3 originalLocalPos;
	private float timer;

	protected override void updateEngine()
	{
		base.updateEngine();

		timer -= GameTime.deltaTime;
		// Counts down game time; when it lapses the timer restarts, so at most one change happens
		// per frame.
		if(timer > 0f) return;

		timer = timeBetweenChanges;

		// Integer Random.Range excludes the upper bound, so 0 to 3 each select one flip
		// combination.
		switch(Random.Range(0, 4))
		{
			default:
			case 0:
				spriteRenderer.flipX = false;
				spriteRenderer.flipY = false;
				break;
			case 1:
				spriteRenderer.flipX = true;
				spriteRenderer.flipY = false;
				break;
			case 2:
				spriteRenderer.flipX = false;
				spriteRenderer.flipY = true;
				break;
			case 3:
				spriteRenderer.flipX = true;
				spriteRenderer.flipY = true;
				break;
		}

		Sprite newImg = images.getRandomValue();

		// Rerolls until the sprite differs; with a single image the loop is skipped because no
		// other choice exists.
		while(images.Length > 1 && newImg == spriteRenderer.sprite)
		{
			newImg = images.getRandomValue();
		}

		spriteRenderer.sprite = newImg;

		transform.localPosition = originalLocalPos + new Vector3(Random.Range(-maxOffsetX, maxOffsetX), 0f, 0f);
	}
}
