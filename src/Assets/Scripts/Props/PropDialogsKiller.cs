/*
 * Hides every live dialogue bubble found in the scene. The list of bubbles is taken when new
 * engine data arrives, and launch acts on that list.
 */
using UnityEngine;

public class PropDialogsKiller : PropModule 
{
    PropDialogue[] dialogs;

    public PropDialogsKiller() { }
    public override string getSummary() { return "kill all bubble on screen"; }
    protected override void engineOnNewData()
    {
        base.engineOnNewData();
        // FindObjectsOfType returns only active objects, and the array is a snapshot, so bubbles
        // created after this call are not included.
        dialogs = FindObjectsOfType<PropDialogue>();
    }
    protected override void launch()
    {
        base.launch();

        if (dialogs == null) { Debug.LogWarning("no dialogs ??"); return; }
        for (int a = 0; a < dialogs.Length; a++)
        {
            // Only bubbles that report themselves live are asked to disappear.
            if (dialogs[a].isLive()) dialogs[a].bulleDisapear();
        }
    }
}
