/*
 * Removes an event from FmodAudioManager's protected lists on launch, dropping both the path and
 * the instance at the same index. A path that is not in the list only logs a warning.
 */
using UnityEngine;

public class PropFmodRemoveProtectedEvent : PropModule
{
    [FMODUnity.EventRef]
    public string eventPath;

    private int eventIndex;
    private bool error = false;
    protected override void launch()
    {
        base.launch();
        if (CheckProtectedEventExistence(eventPath)) 
        {
           eventIndex = FmodAudioManager.get().protectedPaths.FindIndex(x => x == eventPath);
           error = false;

        }
        else
        {
            error = true;
            Debug.LogWarning("Cannot Find Protected Event named " + eventPath + " !!");
        }

        if (error)
            return;

        // protectedPaths and protectedEvents are read as parallel lists, so both lose the same
        // index. Only the first matching path is removed.
        FmodAudioManager.get().protectedPaths.RemoveAt(eventIndex);
        FmodAudioManager.get().protectedEvents.RemoveAt(eventIndex);
    }
    private bool CheckProtectedEventExistence(string path)
    {
        if (FmodAudioManager.get().protectedPaths.Exists(x => x == path))
        { return true; }
        return false;
    }
    public override string getSummary()
    {
        return "Remove the DontDestroyOnLoad protection of an event";
    }
}
