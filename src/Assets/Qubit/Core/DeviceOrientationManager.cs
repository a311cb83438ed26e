/*
 * Locks the screen to portrait at start and runs a "please rotate" flow. AskUserToRotate shows an
 * icon, enables auto-rotation limited to portrait and landscape left, and stores a callback.
 * Update polls Screen.orientation every frame, and once it equals the requested orientation it
 * turns auto-rotation off, hides the icon, and invokes then clears the stored callbacks.
 */
using System;
using UnityEngine;

///////////////////////////////////////////////// class
public class DeviceOrientationManager : BaseObject
{
    /// <summary>
    /// True while a rotation request is pending; Update does nothing otherwise.
    /// </summary>
    private bool userAskedForRotate = false;
    public GameObject userRotationIcon;
    private ScreenOrientation _targetOrientation;


    /// <summary>
    /// Callbacks accumulate with += across requests; all fire together once and are then cleared.
    /// </summary>
    private event System.Action _onUserChangedRotation;


    void Start()
    {
        // userRotationIcon must be assigned, or Start throws here.
        userRotationIcon.SetActive(false);
        ToggleAutoRotate(false);
        SetPortrait();
    }

    void Update()
    {
        if (userAskedForRotate)
        {
            bool _orientationIsRightLandscape = Screen.orientation == _targetOrientation;

            if (_orientationIsRightLandscape)
            {
                userAskedForRotate = false;
                ToggleAutoRotate(false);
                userRotationIcon.SetActive(false);

                _onUserChangedRotation?.Invoke();
                _onUserChangedRotation = null;
            }
        }
    }

    /** To be called from UI buttons to trigger the user rotation detection */
    public void AskRotateButton()
    {
        // Passes no callback, so only the icon and auto-rotation state change when the rotation
        // completes.
        AskUserToRotate(ScreenOrientation.LandscapeLeft,null);
    }

    public void AskUserToRotate(ScreenOrientation targetOrientation, System.Action rotationEndCbk)
    {
        // A second request overwrites the target but keeps the callbacks of earlier requests.
        _targetOrientation = targetOrientation;
        userRotationIcon.SetActive(true);
        ToggleAutoRotate(true);
        userAskedForRotate = true;
        _onUserChangedRotation += rotationEndCbk;
    }

    public void SetLandscape()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    public void SetPortrait()
    {
        Screen.orientation = ScreenOrientation.Portrait;
    }

    public void ToggleAutoRotate(bool enable)
    {
        if (enable) 
        {

            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = false;

            // AutoRotation lets the device choose among the orientations enabled just above.
            Screen.orientation = ScreenOrientation.AutoRotation;
        } else {
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.autorotateToPortrait = false;
        }
    }

    public override string toString()
    {
        string _str = string.Empty;

        _str += "ScreenOrientation: " + Screen.orientation.ToString();
        // The parts are joined without separators.
        _str += "auto landscape enabled ? : " + Screen.autorotateToLandscapeLeft.ToString();
        _str += "auto portrait enabled ? : " + Screen.autorotateToPortrait.ToString();

        return _str;
    }
}
