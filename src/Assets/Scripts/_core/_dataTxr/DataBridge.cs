/*
 * Posts form fields to a URL with the WWW API and hands the response text to a callback. Outside
 * play mode it waits in a busy loop until the request is done. In play mode a coroutine started
 * through CoroutineManager polls each frame. That coroutine gives up after 5 seconds without
 * calling back.
 */
using System.Collections;
using UnityEngine;
using System;

public abstract class DataBridge {

    const float TIMEOUT_TIME =  5f;

    public static void send( string url , Action<string> callback , params string[] args)
    {

        Debug.Log("Data | sending ...");

        if ( !Application.isPlaying )
        {
            // Outside play mode the request is waited on synchronously.
            WWW www = sendHeaders(url , args);
            while ( !www.isDone );
            onData(www , callback);
            return;
        }

        CoroutineManager.launch( processSend( url , callback , args ) );
    }


    protected static WWW sendHeaders( string url , string[] args)
    {
        WWWForm form = new WWWForm();
        // args must have an even length: args[0] is the first field name and args[1] its value.
        for(int i = 0; i < args.Length; i += 2)
        {
            form.AddField(args[i], args[i+1]);
        }

        WWW www = new WWW(url, form);
        Debug.Log("Data | www created ... " + url);
        return www;
    }


    protected static void onData( WWW www , Action<string> callback )
    {
        Debug.Log("Data | ... received (" + www.text.Length + ") : " + www.text);
        if (callback != null)
        {
            callback(www.text);
        }
    }


    protected static IEnumerator processSend( string url , Action<string> callback , string[] args )
    {
        WWW www = sendHeaders( url , args );

        float _timeout = 0;
        while (!www.isDone)
        {
            // Time.deltaTime is scaled, so the timeout stretches when the time scale is lowered.
            _timeout += Time.deltaTime;
            if ( _timeout> TIMEOUT_TIME )
            {
                Debug.Log("Data | ... timeout !");
                // On timeout the callback is never called.
                yield break;
            }

            yield return null;
        }

        onData(www , callback);
    }

}
