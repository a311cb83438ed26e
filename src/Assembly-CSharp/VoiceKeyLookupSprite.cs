/*
 * Maps letter strings to sprites through an inspector-filled list, returning the first entry whose
 * letter equals the query exactly and case-sensitively.
 */
using System;
using UnityEngine;

public class VoiceKeyLookupSprite : MonoBehaviour
{
	[Serializable]
	public class LookupLetterSprite
	{
		public string letter;

		public Sprite sprite;

		public bool isLetter(string letter)
		{
			return this.letter == letter;
		}
	}

	public LookupLetterSprite[] letterSprites = new LookupLetterSprite[0];

	public LookupLetterSprite getLetterSprite(string letter)
	{
		for (int i = 0; i < letterSprites.Length; i++)
		{
			if (letterSprites[i].isLetter(letter))
			{
				return letterSprites[i];
			}
		}
		// With no matching entry, logs an error pointing at this GameObject and returns null.
		Debug.LogError("Can't find letter \"" + letter + "\"", base.gameObject);
		return null;
	}
}
