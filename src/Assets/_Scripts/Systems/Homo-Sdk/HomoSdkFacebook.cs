/*
 * Starts the Facebook SDK the same way as the other starters: a load-time hook creates the holder
 * object if none exists, and setup calls FB.Init after the base log.
 */
using UnityEngine;
public class HomoSdkFacebook : HomoSdkBase
{
    // ----------------------------------------------------------------------
    // Launch before the scene loader, to preserve it
    // ----------------------------------------------------------------------
    [RuntimeInitializeOnLoadMethod]
    public static void create()
    {
        HomoSdkFacebook mseed = MonoBehaviour.FindObjectOfType<HomoSdkFacebook>();
        if (mseed == null)
        {
            mseed = new GameObject("(sdk-facebook)").AddComponent<HomoSdkFacebook>();
        }
    }
    protected override void setup()
    {
        base.setup();
        Facebook.Unity.FB.Init();
    }
}
