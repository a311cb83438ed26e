// Plain stand-in of the Android permissions plugin (AndroidPermissionsManager, AndroidPermissionCallback): the device's granted
// permissions are kept in a set; a request is answered by the device's user, whose answer the host part sets (userGrants).
using System;
using System.Collections.Generic;

public class AndroidPermissionCallback
{
    internal readonly Action<string> onGranted, onDenied;

    public AndroidPermissionCallback(Action<string> onGrantedCallback, Action<string> onDeniedCallback)
    {
        onGranted = onGrantedCallback;
        onDenied = onDeniedCallback;
    }
}

public static class AndroidPermissionsManager
{
    public static readonly HashSet<string> granted = new HashSet<string>();
    public static bool userGrants = true; // the user's answer to the next requests
    public static int requests { get; private set; }

    public static bool IsPermissionGranted(string permissionName) => granted.Contains(permissionName);

    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        requests++;
        foreach (string permission in permissionNames)
        {
            if (userGrants) granted.Add(permission);
            (userGrants ? callback.onGranted : callback.onDenied)?.Invoke(permission);
        }
    }
}
