/*
 * Stores the player's timeline progress in PlayerPrefs under two keys: the latest saved step and
 * the highest step ever reached. Save writes both and mirrors them in the static fields, and Load
 * reads them back. ClearSave resets the latest step, and the highest one as well when hardClear is
 * set.
 */
using UnityEngine;

public static class SaveGameManager
{
    const string keyMax = "maxTimelineStep";
    const string keyLast = "lastTimelineStep";
    public static int maxTimelineStep = 0;
    public static int lastTimelineStep = 0;

    public static void Save()
    {
        SaveGameManager.Save(SceneTimeline.timelineStep);
    }

    public static void Save(int index)
    {
        // The highest step never drops, so saving 3 after reaching 7 keeps max at 7 while last
        // becomes 3.
        int max = Mathf.Max(index, PlayerPrefs.GetInt(keyMax));
        PlayerPrefs.SetInt(keyMax, max);
        PlayerPrefs.SetInt(keyLast, index);
        SaveGameManager.maxTimelineStep = max;
        SaveGameManager.lastTimelineStep = index;
        Log.loading("TimelineStep " + index + " Saved");
    }

    public static int Load()
    {
        maxTimelineStep = PlayerPrefs.GetInt(keyMax);
        lastTimelineStep = PlayerPrefs.GetInt(keyLast);
        return SaveGameManager.lastTimelineStep;
    }

    public static bool continueWillStartNewGame()
    {
        // Step 0 counts as no progress, so a saved step of 0 also starts a new game.
        return (PlayerPrefs.GetInt(keyLast, 0) == 0);
    }

    public static void ClearSave(bool hardClear = false)
    {
        PlayerPrefs.SetInt(keyLast, 0);
        if (hardClear == true)
        {
            PlayerPrefs.SetInt(keyMax, 0);
        }
        SaveGameManager.Load();
    }

    public static void saveNextState()
    {
        int value = SceneTimeline.timelineStep + 1;
        if (SceneTimeline.isValidStep(value) == true)
        {
            // Saves the step that getLastOnSceneStep returns for the next timeline step, not the
            // next step itself.
            SaveGameManager.Save(SceneTimeline.getLastOnSceneStep(SceneTimeline.timelineStep + 1));
        }
        else
        {
            Debug.Log("Step " + value + " is not valid");
        }
    }
}
