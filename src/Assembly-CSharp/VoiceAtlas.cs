/*
 * Hides a localized phrase behind substitute symbols and reveals its characters as matching keys
 * arrive, over up to three phrases selected by state. getBuffer picks the phrase from contentID,
 * and getAssocs builds one association per distinct non-whitespace character, drawing each hide
 * symbol from the shared hideChars pool through getFreeHideLetter. setupUnlock marks matches and
 * reports a completion fraction to rangeCompletion through computeProgress, while solveBuffer
 * renders the mixed revealed and hidden text. incrementState and refreshState clear unlocks and
 * refill hideChars before calling getAssocs, because getAssocs consumes the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VoiceAtlas : MonoBehaviour
{
	[Serializable]
	public struct VoiceCharReplacement
	{
		public char realChar;

		public char inputChar;
	}

	[Serializable]
	public class VoiceStringAssoc
	{
		public bool unlocked;

		public char hideLetter = ' ';

		public char realLetter = ' ';
	}

	public string[] contentID;

	public int state;

	private VoiceStringAssoc[] assocs;

	public EngineRange rangeCompletion;

	public string hideChars = "&!^*$:;,";

	public List<VoiceCharReplacement> charReplacement = new List<VoiceCharReplacement>();

	private void Start()
	{
		getAssocs();
	}

	private void getAssocs()
	{
		char[] uniqLetters = getUniqLetters();
		// Pads the pool by repeating its last symbol so each distinct character can draw one; e.g.
		// "&!^*$:;," (8 symbols) with 10 distinct characters becomes "&!^*$:;,,,", so some
		// characters share a symbol.
		if (uniqLetters.Length > hideChars.Length)
		{
			while (hideChars.Length < uniqLetters.Length)
			{
				hideChars += hideChars[hideChars.Length - 1];
			}
		}
		List<VoiceStringAssoc> list = new List<VoiceStringAssoc>();
		for (int i = 0; i < uniqLetters.Length; i++)
		{
			VoiceStringAssoc voiceStringAssoc = new VoiceStringAssoc();
			voiceStringAssoc.realLetter = uniqLetters[i];
			voiceStringAssoc.hideLetter = getFreeHideLetter();
			list.Add(voiceStringAssoc);
		}
		assocs = list.ToArray();
	}

	public void reset()
	{
		for (int i = 0; i < assocs.Length; i++)
		{
			assocs[i].unlocked = false;
		}
		computeProgress();
	}

	public bool setupUnlock(char letter)
	{
		bool result = false;
		// No early exit, so one key can unlock several associations, such as an exact match and a
		// charReplacement target.
		for (int i = 0; i < assocs.Length; i++)
		{
			if (isLetterInputValid(letter, i))
			{
				assocs[i].unlocked = true;
				computeProgress();
				result = true;
			}
		}
		computeProgress();
		return result;
	}

	private bool isLetterInputValid(char letter, int index)
	{
		// Accepts the exact character or the key's uppercase form, so key 'a' unlocks a buffer
		// 'A'.
		if (assocs[index].realLetter == letter || assocs[index].realLetter == letter.ToString().ToUpper()[0])
		{
			return true;
		}
		// A replacement entry lets a key stand for a different buffer character listed as its
		// realChar.
		if (charReplacement.FindIndex((VoiceCharReplacement x) => x.inputChar == letter && x.realChar == assocs[index].realLetter) != -1)
		{
			return true;
		}
		return false;
	}

	protected bool isLetterUnlocked(char c)
	{
		for (int i = 0; i < assocs.Length; i++)
		{
			if (isLetterInputValid(c, i) && assocs[i].unlocked)
			{
				return true;
			}
		}
		return false;
	}

	protected string getHideCharOfLetter(char letter)
	{
		for (int i = 0; i < assocs.Length; i++)
		{
			if (assocs[i].realLetter == letter)
			{
				// Returns the symbol as a one-character string, or an empty string when the
				// character has no association.
				return string.Empty + assocs[i].hideLetter;
			}
		}
		return string.Empty;
	}

	public bool allUnlocked()
	{
		for (int i = 0; i < assocs.Length; i++)
		{
			if (!assocs[i].unlocked)
			{
				return false;
			}
		}
		return true;
	}

	private float computeProgress()
	{
		float progress = 0f;
		if (!assocs.isNullOrEmpty())
		{
			// Each unlocked character is worth 1/(count*9) and each finished state 1/3; e.g. with
			// 4 associations, state 1 and 2 unlocked: 1/3 + 2/36 ≈ 0.389.
			float letterProgress = 1f / assocs.Length;
			letterProgress /= 9f;
			for (int i = 0; i < assocs.Length; i++)
			{
				if (assocs[i].unlocked)
				{
					progress += letterProgress;
				}
			}
			progress += state / 3f;
		}
		rangeCompletion.setProgress(progress);
		return progress;
	}

	public void incrementState()
	{
		for (int i = 0; i < assocs.Length; i++)
		{
			assocs[i].unlocked = false;
		}
		state++;
		// From the second phrase on, the pool is "-" padded to the character count, so every
		// hidden character shows '-'.
		hideChars = "-";
		getAssocs();
	}

	public void refreshState()
	{
		for (int i = 0; i < assocs.Length; i++)
		{
			assocs[i].unlocked = false;
		}
		hideChars = "-";
		getAssocs();
	}

	public string solveBuffer()
	{
		string buffer = getBuffer();
		string text = string.Empty;
		for (int i = 0; i < buffer.Length; i++)
		{
			if (buffer[i] == ' ')
			{
				text += ' ';
			}
			else
			{
				text = text + (isLetterUnlocked(buffer[i]) ? buffer[i].ToString() : getHideCharOfLetter(buffer[i]));
			}
		}
		return text;
	}

	protected char getFreeHideLetter()
	{
		// The integer Range excludes its upper bound, so index stays within the pool, and removing
		// the picked symbol shrinks the pool by one per call.
		int index = Mathf.FloorToInt(UnityEngine.Random.Range(0, hideChars.Length));
		char result = hideChars[index];
		string text = string.Empty;
		for (int i = 0; i < hideChars.Length; i++)
		{
			if (i != index)
			{
				text += hideChars[i];
			}
		}
		hideChars = text;
		return result;
	}

	public string getBuffer()
	{
		// States beyond 2 have no phrase, so getUniqLetters and solveBuffer yield nothing.
		if (state > 2)
		{
			return string.Empty;
		}
		return LocalizationManager.getContent(contentID[state]);
	}

	public char[] getUniqLetters()
	{
		string buffer = getBuffer();
		List<char> list = new List<char>();
		for (int i = 0; i < buffer.Length; i++)
		{
			char c = buffer[i];
			// Duplicates are compared case-sensitively, so 'a' and 'A' become separate
			// associations.
			if (!char.IsWhiteSpace(c) && list.IndexOf(c) < 0)
			{
				list.Add(c);
			}
		}
		return list.ToArray();
	}

	public int countUniqLetters()
	{
		return getUniqLetters().Length;
	}

	public char[] getCharReplacementAlternatives(char c)
	{
		List<VoiceCharReplacement> replacements = charReplacement.FindAll((VoiceCharReplacement x) => x.inputChar == c);
		List<char> alternatives = new List<char>();
		if (replacements.Count > 0)
		{
			for (int i = 0; i < replacements.Count; i++)
			{
				alternatives.Add(replacements[i].realChar);
			}
		}
		string buffer = getBuffer();
		// Also offers the key's uppercase form when the buffer contains it, so panels refresh the
		// character actually shown.
		char item = c.ToString().ToUpper()[0];
		if (buffer.Contains(item))
		{
			alternatives.Add(item);
		}
		return alternatives.ToArray();
	}

	public bool charReplacementExists(char c)
	{
		// True when a replacement is keyed by c or the uppercase of c occurs in the current
		// phrase.
		return charReplacement.FindIndex((VoiceCharReplacement x) => x.inputChar == c) != -1 || getBuffer().ToList().FindIndex((char x) => x == c.ToString().ToUpper()[0]) != -1;
	}
}
