using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The phrase of the cortex puzzle (as VoiceAtlas holds the voice's) : a localized text whose words are cut in syllables
/// by '-' ("JE PEN-SE"); the panels show it without the cuts
/// </summary>
public class CortexAtlas : MonoBehaviour
{
    public const char SYLLABLE_SEPARATOR = '-';

    public string contentID;

    public string getBuffer()
    {
        return LocalizationManager.getContent(contentID);
    }

    // letters and spaces of the phrase as the panels show it
    public int countTotalLetters()
    {
        // E.g. "JE PEN-SE" gives "JE PENSE": 8 characters, the space included.
        return getBuffer().Replace(SYLLABLE_SEPARATOR.ToString(), string.Empty).Length;
    }

    public List<CortexSyllable> getSyllables()
    {
        List<CortexSyllable> list = new List<CortexSyllable>();
        // RemoveEmptyEntries keeps repeated spaces from making empty words. Splitting on '-' below
        // keeps empty pieces.
        string[] words = getBuffer().Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int w = 0; w < words.Length; w++)
        {
            string[] syls = words[w].Split(SYLLABLE_SEPARATOR);
            for (int s = 0; s < syls.Length; s++)
            {
                CortexSyllable syl = new CortexSyllable();
                syl.syl = syls[s];
                // Running index over the whole phrase. For "JE PEN-SE": JE 0 starts and ends a
                // word, PEN 1 is connected right, SE 2 is connected left.
                syl.index = list.Count;
                syl.isWordStart = s == 0;
                syl.isWordEnd = s == syls.Length - 1;
                syl.isConnectedLeft = !syl.isWordStart;
                syl.isConnectedRight = !syl.isWordEnd;
                list.Add(syl);
            }
        }
        // Set only after the loop, because the total is known only then.
        for (int i = 0; i < list.Count; i++)
            list[i].count = list.Count;
        return list;
    }
}
