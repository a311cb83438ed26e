using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A debug key : its callback is called when the key is pressed and/or released
/// </summary>
public class Key
{
	public KeyCode keyCode;
	public string description;
	public Action<Key> callback;
	public bool onPress;
	public bool onRelease;
}

/// <summary>
/// The debug keys of the game : each subscribed key calls back when pressed and/or released
/// </summary>
public class KeyManager : MonoBehaviour
{
	protected static KeyManager manager;

	public List<Key> keys = new List<Key>();

	public static KeyManager get()
	{
		if (manager == null)
		{
			manager = ToolsManager.getManager<KeyManager>("[keys]");
			DontDestroyOnLoad(manager.gameObject);
		}
		return manager;
	}

	public static void subscribeKey(KeyCode keyCode, string description, Action<Key> callback, bool onPress, bool onRelease)
	{
		Key _key = new Key { keyCode = keyCode, description = description, callback = callback, onPress = onPress, onRelease = onRelease };
		get().keys.Add(_key);

		Log.debug("~KeyManager~ " + keyCode + " : " + description);
	}

	void Update()
	{
		for (int i = 0; i < keys.Count; i++)
		{
			Key _key = keys[i];
			if ((_key.onPress && Input.GetKeyDown(_key.keyCode)) || (_key.onRelease && Input.GetKeyUp(_key.keyCode))) _key.callback(_key);
		}
	}
}
