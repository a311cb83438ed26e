/*
 * Copies a voice key prop and gives the copy's VoiceKeyLogic the same letter, then shows that
 * letter's sprite from the VoiceKeyLookupSprite above it.
 */
using UnityEngine;

public class VoiceKeyCopy : MachinePropCopy
{
	public SpriteRenderer spriteRenderer;

	public string letter = string.Empty;

	protected override void process()
	{
		base.process();
		instanceCopy.GetComponent<VoiceKeyLogic>().letter = letter;
		spriteRenderer.sprite = GetComponentInParent<VoiceKeyLookupSprite>().getLetterSprite(letter).sprite;
	}

	[ContextMenu("QuickFind SpriteRenderer")]
	public void findSpriteRenderer()
	{
		// Uses a loose child-name search for "pipe-tile-01" to fill the renderer from the
		// inspector context menu.
		spriteRenderer = ToolsTransform.looselyFindChild(base.transform, "pipe-tile-01").GetComponent<SpriteRenderer>();
	}
}
