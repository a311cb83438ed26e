using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI screens over the game (home, metro...) : which are open, opening and closing them.
/// A screen shows through its canvas, named after it with the "ui-" prefix ("ui-home", "ui-metro").
/// </summary>
public class UiScreensManager : MonoBehaviour
{
    public enum Screens { home, metro }

    protected const string prefix = "ui-";
    protected static UiScreensManager manager;
    protected List<string> _open = new List<string>();

    public static UiScreensManager get()
    {
        if (manager == null)
        {
            manager = ToolsManager.getManager<UiScreensManager>("[UiScreensManager]");
            DontDestroyOnLoad(manager.gameObject);
        }
        return manager;
    }

    protected static string screenName(string name)
    {
        return name.StartsWith(prefix) ? name.Substring(prefix.Length) : name;
    }

    public void call(Screens screen)
    {
        string name = screen.ToString();
        if (_open.Contains(name)) return;
        _open.Add(name);
        showScreen(name, true);
        Log.loading("UiScreensManager | open " + name);
    }

    public void close(string name)
    {
        if (_open.Remove(screenName(name)))
        {
            showScreen(screenName(name), false);
            Log.loading("UiScreensManager | close " + screenName(name));
        }
    }

    protected void showScreen(string name, bool flag)
    {
        Canvas[] canvases = FindObjectsOfType<Canvas>(true);
        for (int i = 0; i < canvases.Length; i++)
        {
            if (canvases[i].name == prefix + name) canvases[i].enabled = flag;
        }
    }

    public bool isOpen(Screens screen)
    {
        return _open.Contains(screen.ToString());
    }

    // closes every screen, then calls back the next frame
    public void closeAllScreens(Action onClosed)
    {
        string[] names = _open.ToArray();
        for (int i = 0; i < names.Length; i++)
        {
            close(names[i]);
        }
        CoroutineManager.launch(processNextFrame()).setup(onClosed);
    }

    protected System.Collections.IEnumerator processNextFrame()
    {
        yield return null;
    }

    public static bool isAScreenOpen()
    {
        return manager != null && manager._open.Count > 0;
    }

    // a screen over the game, other than the metro, hides the dialogue bubbles
    public static bool isSomethingLockingBubbles()
    {
        if (manager == null) return false;
        for (int i = 0; i < manager._open.Count; i++)
        {
            if (manager._open[i] != Screens.metro.ToString()) return true;
        }
        return false;
    }
}
