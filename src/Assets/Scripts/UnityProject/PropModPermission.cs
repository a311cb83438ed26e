/*
 * Blocks the timeline until storage read permission is granted on Android; any other platform
 * counts as granted at once. launch checks the permission and, if it is missing, shows permCanvas
 * and starts a coroutine that waits about three seconds before requesting it. Both the granted and
 * the denied answer land in OnGrantedCallback. That method rechecks and, unless a wait is already
 * pending, restarts the wait-and-request cycle while permission is still missing. check returns
 * the flag, and endProcess hides the canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PropModPermission : PropModule{
    private const string STORAGE_PERMISSION = "android.permission.READ_EXTERNAL_STORAGE";

    public Canvas permCanvas;
    protected float timer;

    public bool debug_perm_override = true;

    /// <summary>
    /// Starts true, so check passes before launch has run.
    /// </summary>
    protected bool permissionGranted = true;
    protected Coroutine coWait;

    public override string getSummary()
    {
        return "permission ?";
    }

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        permCanvas.enabled = false;
    }

    protected override void launch()
    {
        base.launch();
        
        permissionGranted = CheckPermissions();
        Debug.Log("~~Permission~~ permission at launch : "+permissionGranted);
        if (!permissionGranted)
        {
            permCanvas.enabled = true;
            // Stopping coroutines first keeps only one wait-and-request cycle alive.
            StopAllCoroutines();
            coWait = StartCoroutine(processWait());
        }
    }

    protected override bool check()
    {
        return permissionGranted;
    }

    protected override void endProcess()
    {
        base.endProcess();
        permCanvas.enabled = false;
    }

    protected IEnumerator processWait()
    {
        //to ensure we dont trigger immediately the permission event
        timer = 3;
        // Skips one frame before the countdown begins.
        yield return null;
        
        
        Debug.Log("~~Permission~~ now wainting a few secondes ...");
        
        
        while (timer > 0)
        {
            // Counts down by frame time, so a timer of 3 lasts about three seconds of frames.
            timer -= Time.deltaTime;
            yield return null;
        }
        
        Debug.Log("~~Permission~~ ... waiting done, calling GrantRequest !");
        yield return null;

        // Cleared before the request, so that OnGrantedCallback, which the request leads to, is
        // not stopped by its coWait guard.
        coWait = null;
        OnGrantButtonPress();
    }
    
    
    
    
    public void OnGrantedCallback()
    {
        permissionGranted = CheckPermissions();

        // A pending wait coroutine already has a request scheduled, so no second cycle is started.
        if (coWait != null)
        {
            return;
        }

        if (!permissionGranted) {
            //regen wait
            Debug.Log("~~Permission~~ restarting wait and request");
            StopAllCoroutines();
            coWait = StartCoroutine(processWait());
        }
    }
    
    private bool CheckPermissions() {
        // Any platform other than Android is treated as granted.
        if (Application.platform != RuntimePlatform.Android) {
            return true;
        }
        return AndroidPermissionsManager.IsPermissionGranted(STORAGE_PERMISSION);
    }

    public void OnGrantButtonPress() {
        
        Debug.Log("~~Permission~~ OnGrantButtonPress()");
        
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("~~Permission~~ not on android, calling grantedcallback");
            // Off Android, this goes straight to OnGrantedCallback, where CheckPermissions returns
            // true and ends the cycle.
            OnGrantedCallback();
            return;
        }

        Debug.Log("~~Permission~~ AndroidPermissionsManager.RequestPermission");
        
        // A denial also goes through OnGrantedCallback, which rechecks and restarts the wait, so a
        // refusal leads to another request after the delay.
        var x = new AndroidPermissionCallback(
            grantedPermission => {
                Debug.Log("~~Permission~~ Android Permissions Manager :: granted permission");
                OnGrantedCallback();
            },
            deniedPermission => {
                Debug.Log("~~Permission~~ Android Permissions Manager :: denied permission");
                OnGrantedCallback();
            });

        AndroidPermissionsManager.RequestPermission(new[] {STORAGE_PERMISSION}, x);
    }
}
