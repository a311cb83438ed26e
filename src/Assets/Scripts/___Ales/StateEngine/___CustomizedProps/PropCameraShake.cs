/*
 * Shakes the camera for shakeTime seconds of game time, around the camera position saved at
 * launch. When a CameraCarrier is active, the shake goes into the carrier's offset. When none is
 * active, the camera itself is moved.
 */
using UnityEngine;
using DG.Tweening;

public class PropCameraShake : PropModule {

    private Vector3 cameraPos;
    float timeRemaining = 1;
    GameObject shakeContainer;
    public float shakeAmount = 1;
    public float shakeTime = 1;

    protected override void launch() {
        base.launch();
        cameraPos = CameraBase.get().transform.position;
        timeRemaining = shakeTime;
    }
    protected override void updateModule() {
        base.updateModule();

        timeRemaining -= GameTime.deltaTime;
        // The unit-circle point is normalized, so each frame jumps shakeAmount units in a random
        // direction rather than a random distance.
        var offset = Random.insideUnitCircle.normalized * shakeAmount;

        if ( CameraCarrier._currentCameraCarrier == null ){
            CameraBase.get().transform.position = cameraPos + new Vector3( offset.x, offset.y );
        }else {
            CameraCarrier._currentCameraCarrier.shakeOffset = new Vector3( offset.x, offset.y );
        }
    }

    protected override bool check()
    {
        // Once the time runs out, the carrier offset or the saved camera position is restored
        // before the module finishes.
        if(timeRemaining < 0 ){
            if ( CameraCarrier._currentCameraCarrier != null ){
                CameraCarrier._currentCameraCarrier.shakeOffset = Vector2.zero;
            }else {
                CameraBase.get().transform.position = cameraPos;
            }
            return true;
        }
        return false;
    }

    public override string getSummary()
    {
        return "shake the camera";
    }
}
