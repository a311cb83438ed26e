using UnityEngine;

/// <summary>
/// Le simple bouton, vous appuyer, il passe a 1, lacher, il repasse a 0. 
/// </summary>
public class InteractorButton : InteractorBase {
    public float variationSpeed = 1000;

    /// <summary>
    /// Progress is a plain 0/1 switch. variationSpeed is handed to the range as its speed.
    /// </summary>
    protected override void engineSetupOnce() {
        base.engineSetupOnce();
        range.setupSpeed(variationSpeed);
    }

    /// <summary>
    /// Progress goes to 1 on the first touch and back to 0 when that finger is released.
    /// </summary>
    protected override void onNewTouchOver() {
        base.onNewTouchOver();
        range.setProgress(1);
    }

    protected override void onReleaseMyFinger() {
        base.onReleaseMyFinger();
        range.setProgress(0);
    }
}
