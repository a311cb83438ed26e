using UnityEngine;

public class ToolsManager
{
    // finds the manager object of that name, or creates it, and gives its T
    public static T getManager<T>(string name) where T : Component
    {
        GameObject go = GameObject.Find(name);
        if (go == null)
        {
            go = new GameObject(name);
        }
        T manager = go.GetComponent<T>();
        if (manager == null)
        {
            manager = go.AddComponent<T>();
        }
        return manager;
    }
}
