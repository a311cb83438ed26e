/*
 * Overlay for one cortex letter slot, made of four sprite marks (left and right connection, left
 * and right word end) and two backgrounds. The background helpers always set both backgrounds, so
 * a slot is valid, error, or empty with neither shown. The sprites are found by child position and
 * name during engineSetupOnce, which then leaves the slot cleared.
 */
using UnityEngine;

public class PanelCortex : MachineLogic
{
    public SpriteRenderer rconn;
    public SpriteRenderer lconn;
    public SpriteRenderer lend;
    public SpriteRenderer rend;

    public SpriteRenderer background_error;
    public SpriteRenderer background_valid;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        Transform letterCarry = transform.Find("letter-layer");
        // Relies on the child order of "letter-layer": 0 right connection, 1 left connection, 2
        // left end, 3 right end. Reordering the children swaps the marks.
        rconn = letterCarry.GetChild(0).GetComponent<SpriteRenderer>();
        lconn = letterCarry.GetChild(1).GetComponent<SpriteRenderer>();
        lend = letterCarry.GetChild(2).GetComponent<SpriteRenderer>();
        rend = letterCarry.GetChild(3).GetComponent<SpriteRenderer>();

        background_valid = transform.Find("background-valid").GetComponent<SpriteRenderer>();
        background_error = transform.Find("background-error").GetComponent<SpriteRenderer>();




        setupClearFeedbacks();
    }

    /// <summary>
    /// leftEnd and rightEnd drive the word-boundary marks; the cortex panels pass wordStart and
    /// wordEnd here.
    /// </summary>
    public void setupSyllableOverlay(bool leftCo, bool rightCo, bool leftEnd, bool rightEnd,bool goodPosition)
    {
        lconn.enabled = leftCo;
        rconn.enabled = rightCo;
        lend.enabled = leftEnd;
        rend.enabled= rightEnd;


        if (goodPosition)
            setAsValid();
        else
            setAsError();

       
    }
    public void setupSpace(bool good)
    {
        lconn.enabled = lend.enabled = rconn.enabled= rend.enabled = false;

        if (good)
            setAsValid();
        else
            setAsError();

        

    }

    /// <summary>
    /// Passing false first sets the error background, and setAsEmpty then hides both, so a cleared
    /// slot shows no background.
    /// </summary>
    public void setupClearFeedbacks()
    {
        setupSyllableOverlay(false, false, false, false,false);

        setAsEmpty();
    }

    /// <summary>
    /// Returns false for both the error and the empty state.
    /// </summary>
    public bool isValid()
    {
        return background_valid.enabled;
    }

    public void setAsError()
    {
        
        background_valid.enabled = false;
        background_error.enabled = true;
       
    }

    public void setAsValid()
    {
        background_valid.enabled = true;
        background_error.enabled = false;

    }

    public void setAsEmpty()
    {

        background_error.enabled = false;
        background_valid.enabled = false;
        
    }
}
