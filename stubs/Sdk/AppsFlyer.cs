// Plain stand-in of the AppsFlyer SDK for Unity (attribution): keeps the key, the app id and the started state; nothing is sent.
public static class AppsFlyer
{
    public static string devKey { get; private set; }
    public static string appId { get; private set; }
    public static string callbackObject { get; private set; }
    public static bool isInit { get; private set; }

    public static void setAppsFlyerKey(string key) => devKey = key;
    public static void setAppID(string id) => appId = id;

    public static void init(string key, string callbackObjectName)
    {
        devKey = key;
        callbackObject = callbackObjectName;
        isInit = true;
        UnityEngine.Debug.Log("AppsFlyer | init for " + appId);
    }
}
