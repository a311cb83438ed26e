using UnityEngine;

/// <summary>
/// What the game knows of the device it runs on
/// </summary>
public class DebugInfo
{
    protected const string ppref_uniq_id = "uniq_id_db";

    public static void displayDeviceInfo()
    {
        Debug.Log("device : " + SystemInfo.deviceModel + " | " + SystemInfo.operatingSystem + " | screen " + Screen.width + "x" + Screen.height + " | platform " + Application.platform);
    }

    // an id of this install, kept in the player prefs
    public static string getUniqIdDb()
    {
        if (!PlayerPrefs.HasKey(ppref_uniq_id))
        {
            PlayerPrefs.SetString(ppref_uniq_id, SystemInfo.deviceUniqueIdentifier);
        }
        return PlayerPrefs.GetString(ppref_uniq_id);
    }
}
