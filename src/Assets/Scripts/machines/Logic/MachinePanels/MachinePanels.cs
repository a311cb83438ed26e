/*
 * Base class for machines that spell a string across a row of PanelTrainStation letter panels.
 * launch collects the panels under the "panels" child in order of their name suffix. assignBuffer
 * stores the phrase and writes one character per panel, then clears the remaining panels.
 * Subclasses override setupPanel, clearPanel and clearPanels to add per-slot behaviour.
 */
using System.Collections.Generic;
using UnityEngine;


public class MachinePanels : MachineLogic
{
    protected Transform panelCarry;
    public PanelTrainStation[] _panels;
    public string phrase = string.Empty;

    public override void launch()
    {
        base.launch();

        panelCarry = transform.Find("panels");

        if (panelCarry == null)
        {
            Debug.LogError("no 'panels' transform child found on " + name, gameObject);
            return;
        }

       

        string[] stringSplit;

        List<PanelTrainStation> panels = new List<PanelTrainStation>();
        // Panel suffixes start at 1: pass i keeps the child ending in "-(i+1)", so "panel-1"
        // becomes _panels[0]. A non-numeric suffix makes int.Parse throw.
        for (int i = 0; i < panelCarry.childCount; i++)
        {

            for (int j = 0; j < panelCarry.childCount; j++)
            {
                Transform c = panelCarry.GetChild(j);

                stringSplit = c.name.Split('-');
                int idx = int.Parse(stringSplit[stringSplit.Length - 1]);

                if (idx == i + 1)
                {
                    var panel = c.GetComponent<PanelTrainStation>();
                    if (panel != null)
                        panels.Add(panel);
                    else
                        Debug.LogError("no <PanelTrainStation> found on child " + c.name + " of carry : " + panelCarry);
                }
            }
        }

        _panels = panels.ToArray();


        if (_panels.Length <= 0)
        {
            Debug.LogError("no panels to work with ...");
            return;
        }

        for (int i = 0; i < _panels.Length; i++)
        {
            if (_panels[i] == null)
                Debug.LogError("panel #" + i + " in _panels[] is null and should not be (on " + name + ")", gameObject);
        }

    }

    public void assignBuffer(string newBuffer)
    {
        phrase = newBuffer;

        updatePanelsByBuffer();
    }

    protected void updatePanelsByBuffer()
    {
        // When the phrase is too long, no panel changes but phrase still holds the new value.
        if (phrase.Length > _panels.Length)
        {
            Debug.LogError("not enought panels count : " + _panels.Length + " / buffer length : " + phrase.Length);
            return;
        }

        int i = 0;

        for (; i < phrase.Length; i++)
            setupPanel(i, phrase[i]);


        // Leftover panels are cleared through the virtual clearPanel so subclass overlays reset
        // too; phrase "AB" on five panels sets slots 0 and 1 and clears slots 2 to 4.
        for (; i < _panels.Length; i++)
            clearPanel(i);
        
    }

    protected virtual void clearPanels()
    {
        for (int i = 0; i < _panels.Length; i++)
        {
            setupPanel(i, ' ');
        }
    }

    protected virtual void clearPanel(int idx)
    {
        _panels[idx].setupPanel(' ');
    }

    protected virtual void setupPanel(int idx, char letter )
    {
        _panels[idx].setupPanel(letter);
    }
    /// <summary>
    /// Writes only the positions holding character, calling the panels directly rather than the
    /// virtual setupPanel; for buffer "A_A" and 'A', slots 0 and 2 update, and every other panel
    /// keeps its content even though phrase is replaced.
    /// </summary>
    public void updatePanelsByChar(string buffer, char character)
    {
        if (buffer.Length > _panels.Length)
        {
            Debug.LogError("not enought panels");
            return;
        }

        phrase = buffer;
        for (int i = 0; i < buffer.Length; i++)
        {
            if (buffer[i] != character)
                continue;

            _panels[i].setupPanel(buffer[i]);

        }
    }

    /// <summary>
    /// Inspector menu action that resends the current phrase; it does nothing outside play mode.
    /// </summary>
    [ContextMenu("debug")]
    protected void context_throwDebugContent()
    {
        if (!Application.isPlaying)
            return;
        Debug.LogWarning("DEBUG sending " + phrase + " to panels");
        assignBuffer(phrase);
    }

}
