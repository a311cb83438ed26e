/*
 * Base for SDK starters. Each instance survives scene loads through DontDestroyOnLoad and runs its
 * setup once, from Start. The static fields hold app identifiers that the store links also use.
 */
using UnityEngine;
using System;
public abstract class HomoSdkBase : UnityEngine.MonoBehaviour
{
    public static string appPackageName = "com.MelraTor.HomoMachina";
    public static string appAppleId = "YOUR_APPLE_APP_ID";

    // ----------------------------------------------------------------------
    void Awake()
    // ----------------------------------------------------------------------
    {
        // Marking the object in Awake keeps it across the first scene change.
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
    }
    // ----------------------------------------------------------------------
    void Start()
    // ----------------------------------------------------------------------
    {
        this.setup();
    }
    // ----------------------------------------------------------------------
    protected virtual void setup()
    {
        Debug.Log("~sdk~ setuping " + this.GetType(), this.gameObject);
    }

}
