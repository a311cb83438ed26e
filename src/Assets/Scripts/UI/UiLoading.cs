/*
 * Shows and hides the loading screen by switching its child objects on and off, through one
 * persistent instance that is found or created on first use.
 */
using UnityEngine;

/// <summary>
/// The loading screen, shown while scenes load
/// </summary>
public class UiLoading : MonoBehaviour
{
    protected static UiLoading manager;
    protected bool _visible;

    public static UiLoading get()
    {
        // An instance already in the scene is reused before a new "[UiLoading]" object is made to
        // survive scene loads.
        if (manager == null)
        {
            manager = FindObjectOfType<UiLoading>();
        }
        if (manager == null)
        {
            manager = ToolsManager.getManager<UiLoading>("[UiLoading]");
            DontDestroyOnLoad(manager.gameObject);
        }
        return manager;
    }

    public void show()
    {
        setVisibility(true);
    }

    public void hide()
    {
        setVisibility(false);
    }

    public bool isVisible()
    {
        return _visible;
    }

    protected void setVisibility(bool flag)
    {
        // Same-state calls return early, so nothing is logged or toggled twice; as _visible starts
        // false, a first hide() leaves the children as they are.
        if (_visible == flag) return;
        _visible = flag;
        Log.loading("UiLoading | " + (flag ? "show" : "hide"));
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(flag);
        }
    }
}
