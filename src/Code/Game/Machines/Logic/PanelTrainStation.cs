/*
 * Animated letter panel. setupPanel blanks the text, stores the new letter and queues an "anim"
 * state on the prop, and the stored letter is shown only when the "anim-done" event arrives. A
 * second call before that event simply replaces the stored letter.
 */
using UnityEngine;

public class PanelTrainStation : PanelBase
{

    string queueLetter = string.Empty;
   

    public override void setupPanel(char letter)
    {
        // Skips the animation when the requested letter is already the first character shown.
        if (txt.text.Length > 0 && letter == txt.text[0])
            return;

        txt.text = string.Empty;

        queueLetter = letter + "";
        _prop.queueState("anim");

      
    }

    public override void eventSolving(string eventId)
    {
        base.eventSolving(eventId);

        if( eventId == "anim-done")
        {
            onAnimEndSetupPanel();
        }

    }

    protected void onAnimEndSetupPanel()
    {
        txt.text = queueLetter;
    }
}
