/*
 * Decides per component whether DebugManager.add may log for it, using a list of allowed keys read
 * at startup from log-filter.txt in persistent data. Each component's key is built once from its
 * scene, hierarchy path and type, then cached. canLog checks that key against the list.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LogFilter : MonoBehaviour
{
	public const string FILE_NAME = "log-filter.txt";
	public static string FILE_PATH
	{
		get
		{
			return Application.persistentDataPath + "/" + FILE_NAME;
		}
	}

	[SerializeField]
	List<string> allowedComponentKeys = new List<string>(128);
	Dictionary<Component, string> componentKeys = new Dictionary<Component, string>(2048);

	private static LogFilter _instance = null;
	public static LogFilter Instance
	{
		get
		{
			checkSingleton();
			return _instance;
		}
	}
	[RuntimeInitializeOnLoadMethod]
	private static void init()
	{
		checkSingleton();
		loadConfig(false);
	}
	private static void checkSingleton()
	{
		if (_instance == null)
		{
			_instance = new GameObject("(" + typeof(LogFilter).Name.ToLower() + ")").AddComponent<LogFilter>();
			DontDestroyOnLoad(_instance.gameObject);
		}
	}
	private static void loadConfig(bool logError)
	{
		string[] lines = readFromFile();
		// A missing file gives null, and either that or an empty result keeps the serialized list
		// as it was.
		if (!lines.isNullOrEmpty())
		{
			Instance.allowedComponentKeys.Clear();
			Instance.allowedComponentKeys.AddRange(lines);
		}
		else if (logError)
			Debug.LogWarning("LogFilter : can't load file or file is empty!");
	}
	public static string[] readFromFile()
	{
		string path = FILE_PATH;
		if (File.Exists(path))
		{
			return File.ReadAllLines(path);
		}
		return null;
	}

	public static bool canLog(Component component)
	{
		// An empty list allows every component.
		return Instance.allowedComponentKeys.Count == 0 || Instance.allowedComponentKeys.Contains(getComponentKey(component));
	}

	static string getComponentKey(Component component)
	{
		// Keys are computed on first request and cached per component instance, so moving or
		// renaming the object later does not change its key.
		if (!Instance.componentKeys.ContainsKey(component))
		{
			Instance.componentKeys.Add(component, generateKey(component));
		}
		return Instance.componentKeys[component];
	}
	public static string generateKey(Component component)
	{
		// Type.Namespace is null for types in the global namespace. That concatenates as empty and
		// leaves two dots before the type name.
		return component.gameObject.scene.name + "/" + component.transform.getHierarchyPath(null, true) + "." + component.GetType().Namespace + "." + component.GetType().Name;
	}
}
