using UnityEngine;

/// <summary>
/// The game's clock : the frame delta that the game's objects move with
/// </summary>
public class GameTime : MonoBehaviour
{
    protected static GameTime manager;

    public static float deltaTime
    {
        get { return Time.deltaTime; }
    }

    public static GameTime get()
    {
        if (manager == null)
        {
            manager = ToolsManager.getManager<GameTime>("[GameTime]");
            DontDestroyOnLoad(manager.gameObject);
        }
        return manager;
    }
}
