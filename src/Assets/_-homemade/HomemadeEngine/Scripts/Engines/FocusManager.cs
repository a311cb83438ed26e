/*
 * Tracks whether the app is in the foreground from Unity's focus and pause callbacks, and answers
 * that through a static query that finds the scene instance lazily.
 */
using UnityEngine;

public class FocusManager : MonoBehaviour {
    public bool isPaused = false;

    protected static FocusManager manager;

    void Awake(){
        DontDestroyOnLoad(this);
    }

    void OnApplicationFocus(bool hasFocus){
        Debug.Log("<b>application focus</b> : "+hasFocus);
        isPaused = ! hasFocus;
    }

    void OnApplicationPause(bool pauseStatus){
        Debug.Log("<b>application pause</b> : "+pauseStatus);
        isPaused = pauseStatus;
    }

    /// <summary>
    /// The first call searches the scene for a FocusManager and caches it, so later calls skip the
    /// search.
    /// </summary>
    public static bool hasFocus(){
        if (manager == null) {
            manager = FindObjectOfType<FocusManager>();
        }
        return ! manager.isPaused;
    }
}
