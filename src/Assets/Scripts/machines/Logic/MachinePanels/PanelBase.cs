/*
 * A single letter panel that writes one character into the first TextMesh found in its children.
 * build finds the mesh, and engineSetupComplete blanks it with a space. Subclasses override
 * setupPanel to change how a letter appears.
 */
using UnityEngine;

public class PanelBase : MachineLogic
{
    protected TextMesh txt;

    protected override void build()
    {
        base.build();

        txt = gameObject.GetComponentInChildren<TextMesh>();
        if (txt == null)
            Debug.LogError(name + " need a text mesh");
    }

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
    }

    public override void engineSetupComplete()
    {
        base.engineSetupComplete();

        clear();
    }

    public virtual void setupPanel(char letter)
    {
        txt.text = letter.ToString();
    }

    /// <summary>
    /// Goes through the virtual setupPanel, so subclasses apply their own display to the blank.
    /// </summary>
    public void clear()
    {
        setupPanel(' ');
    }

}
