/*
 * Shows the syllable buffer of a MachineLogicCortex on a row of letter panels, with a matching row
 * of PanelCortex overlays that show connection marks, word-boundary marks and a valid or error
 * background for each letter. launch collects the overlays in index order and then writes an empty
 * phrase. updateBoard rebuilds the phrase from scratch, moving a shared panelIdx cursor through
 * assignNextLetter so that letter panels and overlays stay paired slot for slot. The finished
 * phrase goes to the base panels through assignBuffer. launch must run before updateBoard or the
 * clear methods, because they index _panelOverlays.
 */
using System.Collections.Generic;
using UnityEngine;

public class MachineCortexPanels : MachinePanels
{
    public static char SPACE_CHAR = ' ';
    public static char SPACE_CHAR_WRONG = 'X';

    protected char[] availableChars;
    protected CortexAtlas _atlas;
    public MachineLogicCortex _logicCortex;
    protected PanelCortex[] _panelOverlays;
    /// <summary>
    /// Write cursor shared by the assign helpers. updateBoard resets it to 0, and each written
    /// letter or space moves it up by one.
    /// </summary>
    protected int panelIdx = -1;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        _logicCortex = FindObjectOfType<MachineLogicCortex>();

        if (_logicCortex == null)
            Debug.LogError("scene need LogicCortex to work");

        _atlas = FindObjectOfType<CortexAtlas>();
        if (_atlas == null)
            Debug.LogError("no atlas ?");



        
    }

    public override void launch()
    {
        base.launch();

        // Checks the letter panel count against the atlas's total letter count before any overlays
        // are gathered; on failure launch returns and leaves _panelOverlays unset.
        if(panelCarry.childCount < _atlas.countTotalLetters())
        {
            Debug.LogError("not enought panels");
            return;
        }
        Transform carry = transform.Find("overlays");

        if(carry == null ){
            Debug.LogError("no 'overlays' child carry found on " + name, gameObject);
            return;
        }

        string[] stringSplit;

        List<PanelCortex> panels = new List<PanelCortex>();

        // Orders overlays by the number after the last '-' in each child name: pass i keeps the
        // child whose suffix equals i, so "overlay-0" comes first. Here suffixes start at 0, while
        // the base class numbers its panels from 1. A name without a numeric last segment makes
        // int.Parse throw, and children whose suffix matches no pass are left out.
        for (int i = 0; i < carry.childCount; i++)
        {

  

            for (int j = 0; j < carry.childCount; j++)
            {
                Transform c = carry.GetChild(j);

                stringSplit = c.name.Split('-');
                int idx = int.Parse(stringSplit[stringSplit.Length - 1]);

                if (idx == i)
                {
                    var panel = c.GetComponent<PanelCortex>();
                    if (panel == null)
                    {
                        Debug.LogError("no PanelCortex found on " + c.name, c);
                        continue;
                    }
                    panels.Add(panel);
                }
            }
        }

        _panelOverlays = panels.ToArray();

        //make it write empty
        assignBuffer(string.Empty);

    }

    protected override void clearPanels()
    {
        base.clearPanels();
        // The base call writes a space into every letter panel, then every overlay drops its marks
        // and background.
        for (int i = 0; i < _panelOverlays.Length; i++)
        {
            _panelOverlays[i].setupClearFeedbacks();
        }
    }

    /// <summary>
    /// The overlay array is indexed with the same index as the letter panels, so it needs at least
    /// as many entries as there are letter panels.
    /// </summary>
    protected override void clearPanel(int idx)
    {
        base.clearPanel(idx);

        _panelOverlays[idx].setupClearFeedbacks();
    }

    /// <summary>
    /// Null buffer entries are gaps: they produce no letter, but they are stepped over when looking
    /// for the true neighbours used in link validation.
    /// </summary>
    public void updateBoard()
    {
        List<CortexSyllable> buffer = _logicCortex.getSyllablesBuffer();

        panelIdx = 0;
        phrase = string.Empty;

        CortexSyllable cursyl, prevsyl, nextsyl,prevSylTrue, nextSylTrue;
        int bufferIdx = 0;

        for (int i = 0; i < buffer.Count; i++)
        {
            nextsyl = null;
            nextSylTrue = null;
            prevsyl = null;

            cursyl = null;
            cursyl = buffer[i];

            if (i == 0)
            {

                // A leading blank slot is written when the first buffer entry is null or is not a
                // first syllable; it gets no marks and, since validity is false, an error
                // background.
                bool putFirstEmpty = false;
                //if the first syllable is null
                if (cursyl == null)
                    putFirstEmpty = true;
                else if (!cursyl.isFirstSyllable())
                    putFirstEmpty = true;

                if (putFirstEmpty)
                    assignNextLetterAndOverlay(' ', false, false, false, false, false);
            }

            if (cursyl == null)
                continue;

            bool solveValidity = false;


            prevsyl = null;
            nextsyl = null;

            prevSylTrue = null;
            nextSylTrue = null;

            // nextsyl is the immediate neighbour and may be null, while nextSylTrue is the nearest
            // non-null entry to the right; for buffer [A, null, B], A gets nextsyl null and
            // nextSylTrue B.
            if (i < buffer.Count - 1)
            {

                nextsyl = buffer[i + 1];


                bufferIdx = i + 1;

                
                //get the true next
                while (bufferIdx <= buffer.Count - 1 && buffer[bufferIdx] == null)
                {
                    bufferIdx++;
                }

                if( bufferIdx <= buffer.Count - 1 )
                    nextSylTrue = buffer[bufferIdx];
                
            }
            if (i > 0)
            {
                prevsyl = buffer[i - 1];


                
                //get the true prev
                bufferIdx = i - 1;
                while (bufferIdx >= 0 && buffer[bufferIdx] == null)
                {
                    bufferIdx--;
                }
                if (bufferIdx >= 0)
                    prevSylTrue = buffer[bufferIdx];

            }

            // A syllable is valid only when both its left and right links hold; the right check is
            // skipped once the left one fails.
            solveValidity = cursyl.isLeftNeighbourLinkValid(prevSylTrue);

            if (solveValidity)
            {
                if (!cursyl.isRightNeightbouLinkValid(nextSylTrue))
                    solveValidity = false;
            }



            string syllable = cursyl.syl;

            // A multi-letter syllable gets a space slot before it when a previous syllable exists
            // and either it starts a word and is not first in the buffer, or it is connected left
            // and the nearest previous syllable ends a word. Single-letter syllables never get
            // this space.
            if (cursyl.syl.Length > 1)
            {
                bool solveLeftSpace = false;

                if (prevsyl != null || prevSylTrue != null)
                {
                    if (cursyl.isWordStart && i > 0)
                        solveLeftSpace = true;
                    else if (cursyl.isConnectedLeft && prevSylTrue != null && prevSylTrue.isWordEnd)
                        solveLeftSpace = true; ;

                }

                if(solveLeftSpace)
                {
                    bool validilty = cursyl.isLeftSpaceLinkValid(prevsyl, prevSylTrue);
                    assignSpaceToNextLetter(validilty);
                }

                // The first letter carries the left marks, middle letters carry none, and the last
                // letter carries the right marks; for "tri", 't' shows the left side, 'r' nothing,
                // 'i' the right side, and all three share the syllable's validity.
                assignNextLetterAndOverlay(syllable[0], cursyl.isConnectedLeft, false, cursyl.isWordStart, false, solveValidity);

               

                for (int j = 1; j < syllable.Length - 1; j++)
                {
                    assignNextLetterAndOverlay(syllable[j], false, false, false, false, solveValidity);
                }
                assignNextLetterAndOverlay(syllable[syllable.Length - 1], false, cursyl.isConnectedRight, false, cursyl.isWordEnd, solveValidity);
            }
            else if(syllable.Length == 1)
            {
                assignNextLetterAndOverlay(syllable[0], cursyl.isConnectedLeft, cursyl.isConnectedRight, cursyl.isWordStart, cursyl.isWordEnd, solveValidity);
            }
        }

        // The phrase counts spaces too; if it is longer than the panel row, assignBuffer logs an
        // error and leaves the panels unchanged.
        assignBuffer(phrase);
    }

    /// <summary>
    /// Sets the overlay at the cursor before advancing it, so the overlay and the letter appended
    /// to phrase land on the same slot.
    /// </summary>
    protected void assignNextLetterAndOverlay( char letter , bool connectLeft , bool connectRight, bool wordStart , bool wordEnd,bool validity)
    {
        _panelOverlays[panelIdx].setupSyllableOverlay(connectLeft, connectRight, wordStart, wordEnd,validity);
        assignNextLetter(letter);
    }

    /// <summary>
    /// A space slot shows only a background: all four marks are hidden and the colour follows
    /// validLeftSpace.
    /// </summary>
    protected void assignSpaceToNextLetter( bool validLeftSpace)
    {
        _panelOverlays[panelIdx].setupSpace(validLeftSpace);
        assignNextLetter(SPACE_CHAR);
    }
    protected void assignNextLetter( char letter)
    {
        phrase += letter;
        panelIdx++;
    }

    /// <summary>
    /// Resets only the letter panels; overlays keep their state.
    /// </summary>
    protected void clearAll()
    {
        for (int i = 0; i < _panels.Length; i++)
        {
            _panels[i].clear();
        }
    }


    
}
