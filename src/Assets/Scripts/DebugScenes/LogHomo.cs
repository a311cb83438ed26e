/*
 * Static helpers that send a log line to DebugManager under a fixed category, one method for each
 * entry in categories, passing the optional MonoBehaviour context through unchanged.
 */
using UnityEngine;

public static class LogHomo
{
	///////////////////////////////////////////////// vars
	public static readonly string[] categories = new string[] {
		"engineo",
		"interactor",
		"prop",
		"scenario",
		"machinelogic",
		"scenes",
		"tracking",
		"timeline"
	};

	///////////////////////////////////////////////// core
	///////////////////////////////////////////////// getter
	///////////////////////////////////////////////// setter
	///////////////////////////////////////////////// actions
	public static void engineo(string log, MonoBehaviour context = null)
	{
		// Each method's category string matches its name and an entry in categories; a new
		// category needs all three to agree.
		DebugManager.get().add("engineo", log, context);
	}

	public static void interactor(string log, MonoBehaviour context = null)
	{
		DebugManager.get().add("interactor", log, context);
	}

	public static void prop(string log, MonoBehaviour context = null)
	{
		DebugManager.get().add("prop", log, context);
	}

	public static void scenario(string log, MonoBehaviour context = null)
	{
		DebugManager.get().add("scenario", log, context);
	}

	public static void machinelogic(string log, MonoBehaviour context = null)
	{
		DebugManager.get().add("machinelogic", log, context);
	}

	public static void scenes(string log, MonoBehaviour context = null)
	{
		DebugManager.get().add("scenes", log, context);
	}

	public static void tracking(string log, MonoBehaviour context = null)
	{
		DebugManager.get().add("tracking", log, context);
	}

	public static void timeline(string log, MonoBehaviour context = null)
	{
		DebugManager.get().add("timeline", log, context);
	}

	///////////////////////////////////////////////// event handlers
	///////////////////////////////////////////////// utils
	///////////////////////////////////////////////// commands
}
