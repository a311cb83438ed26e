/*
 * Starts the AppsFlyer SDK. A runtime-load hook makes sure an object with this component exists,
 * and the base Start then calls setup. setup passes the key and the app id and initialises the
 * tracker with the name of its callback object.
 */
using UnityEngine;
public class HomoSdkAppsFlyer : HomoSdkBase
{
    protected string devKey = "YOUR_APPSFLYER_DEV_KEY";
    protected string appId = "YOUR_APPLE_APP_ID";
    // ----------------------------------------------------------------------
    // Launch before the scene loader, to preserve it
    // ----------------------------------------------------------------------
    [RuntimeInitializeOnLoadMethod]
    public static void create()
    {
        HomoSdkAppsFlyer mseed = MonoBehaviour.FindObjectOfType<HomoSdkAppsFlyer>();
        // An existing instance is reused; a new GameObject is made only when none is found.
        if (mseed == null)
        {
            mseed = new GameObject("(sdk-AppsFlyer)").AddComponent<HomoSdkAppsFlyer>();
        }
    }
    

    protected override void setup()
    {
        base.setup();
        AppsFlyer.setAppsFlyerKey(this.devKey);
        AppsFlyer.setAppID(HomoSdkBase.appPackageName);
        AppsFlyer.init(this.devKey, "AppsFlyerTrackerCallbacks");
    }
}
