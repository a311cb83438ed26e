/// <summary>
/// One syllable of the cortex phrase, as a piece put in a slot of MachineLogicCortex.
/// A word's first syllable starts it, its last one ends it; the syllables between are connected on their sides.
/// A link is valid when the neighbour is the syllable next to it in the phrase.
/// </summary>
[System.Serializable]
public class CortexSyllable
{
    public string syl;
    public int index;   // place in the phrase
    public int count;   // syllables in the phrase

    public bool isWordStart;
    public bool isWordEnd;
    public bool isConnectedLeft;
    public bool isConnectedRight;

    public bool isFirstSyllable()
    {
        return index == 0;
    }

    // prev : the syllable before it on the board (empty slots skipped), null if none
    public bool isLeftNeighbourLinkValid(CortexSyllable prev)
    {
        // Having nothing before it is right only for the phrase's first syllable.
        if (prev == null)
            return isFirstSyllable();
        // Only adjacency in the phrase is tested, not word boundaries.
        return prev.index == index - 1;
    }

    // next : the syllable after it on the board (empty slots skipped), null if none
    public bool isRightNeightbouLinkValid(CortexSyllable next)
    {
        // Having nothing after it is right only for the last syllable.
        if (next == null)
            return index == count - 1;
        return next.index == index + 1;
    }

    // the space shown left of it (prevSlot : the slot just before, maybe empty; prevTrue : the syllable before it) is right
    // when a word starts here just after the previous word
    public bool isLeftSpaceLinkValid(CortexSyllable prevSlot, CortexSyllable prevTrue)
    {
        // E.g. in "JE PEN-SE", the space left of PEN is right when JE, a word end at index 0, is
        // the syllable before it.
        return isWordStart && prevTrue != null && prevTrue.isWordEnd && isLeftNeighbourLinkValid(prevTrue);
    }
}
