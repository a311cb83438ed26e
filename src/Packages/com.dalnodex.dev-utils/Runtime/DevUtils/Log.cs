/*
 * Static shortcuts that forward a message to the DebugManager under a fixed category, or a
 * caller-given one in logc. The manager is fetched lazily. A message is only kept if its category
 * appears in the manager's allowed list, so "warning" and "error" need entries in the filter file
 * like any other.
 */
using UnityEngine;

public class Log
{
	public static string[] categories = new string[] {
			"default",
			"loading",
			"system",
			"input",
			"coroutine",
			"debug"
		};
	private static DebugManager _manager;
	public static void init()
	{
		_manager = DebugManager.get();
	}
	protected static DebugManager get()
	{
		// Resolved on first use, and DebugManager.get creates a manager object if none exists.
		if (_manager == null)
		{
			init();
		}
		return _manager;
	}

	public static void logc(string cat, string str, MonoBehaviour ctx = null)
	{
		get().add(cat, str, ctx);
	}
	public static void l(string str, MonoBehaviour ctx = null)
	{
		log(str, ctx);
	}
	public static void log(string str, MonoBehaviour ctx = null)
	{
		get().add("default", str, ctx);
	}
	public static void input(string str, MonoBehaviour ctx = null)
	{
		get().add("input", str, ctx);
	}
	public static void system(string str, MonoBehaviour ctx = null)
	{
		get().add("system", str, ctx);
	}
	public static void loading(string str, MonoBehaviour ctx = null)
	{
		get().add("loading", str, ctx);
	}
	public static void coroutine(string str, MonoBehaviour ctx = null)
	{
		get().add("coroutine", str, ctx);
	}
	public static void debug(string str, MonoBehaviour ctx = null)
	{
		get().add("debug", str, ctx);
	}
	public static void w(string str, MonoBehaviour ctx = null)
	{
		warning(str, ctx);
	}
	public static void warning(string str, MonoBehaviour ctx = null)
	{
		get().add("warning", str, ctx);
	}
	public static void e(string str, MonoBehaviour ctx = null)
	{
		error(str, ctx);
	}
	public static void error(string str, MonoBehaviour ctx = null)
	{
		get().add("error", str, ctx);
	}
}
