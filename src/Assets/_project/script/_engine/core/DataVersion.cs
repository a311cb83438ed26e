using UnityEngine;
using UnityEngine.Networking;

// use this class to send data to the php that pull out the versions !
public class DataVersion : DataBridge {
	/// <summary>
	/// Every request names "homomachina". getVersion sends only the name. Other calls add a
	/// version, or an action of "minor" or "increment".
	/// </summary>
	protected static string url = "http://www.game-data.example/versions/versions.php";

    // if press on 1.0 -> new build version
    public static void getVersion(
        System.Action<string> callback
        ) {
        // Parameters are given in key, value order.
        DataBridge.send( url, callback, new string[] {
			"name", "homomachina"
        } );
    }

    public static void sendVersion(
        System.Action<string> callback,
        string newVersion
        ) {
        DataBridge.send( url, callback, new string[] {
			"name", "homomachina",
            "version", newVersion
        } );
    }

    // if press on 1.1 -> new minor version
    public static void incrementMinor(
        System.Action<string> callback
        ) {
        DataBridge.send( url, callback, new string[] {
			"name", "homomachina",
            "action", "minor"
        } );
    }
    // if press on buildNumber -> increment current version
    public static void incrementVersion(
        System.Action<string> callback
        ) {
        DataBridge.send( url, callback, new string[] {
			"name", "homomachina",
            "action", "increment"
        } );
    }
}
