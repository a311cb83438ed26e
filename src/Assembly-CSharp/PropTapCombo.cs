/*
 * Sends a "tap" event to a MachineLogic each time a finger is released over the input's 2D
 * collider. The module completes once timerReset seconds pass without such a release.
 */
using UnityEngine;
public class PropTapCombo : PropModule
{
    protected int count; 
    public InteractorBase input;
    public MachineLogic eventTarget;
    protected float timer;
    public float timerReset = 1;
    public override string getSummary()
    {
        return "balance des events de 'tap' a une machine logic a chaque fois qu'on release le finger";
    }
    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        // Subscribed once at setup and removed in unlink; the two must stay paired.
        InputTouchBridge.get().onRelease += bridgeRelease;
    }
    public override void unlink()
    {
        base.unlink();
        InputTouchBridge.get().onRelease -= bridgeRelease;
    }
    // a finger released over the input while this module runs
    void bridgeRelease(InputTouchFinger finger)
    {
        RaycastHit2D hit;
        // A release counts only while isChecking() returns true and an input is assigned.
        if (isChecking() && input != null && finger != null && finger.hasTouched(input.GetComponent<Collider2D>(), out hit)) onReleaseOver(finger, hit);
    }
	protected override void launch()
	{
		base.launch();
        count = 0;
        timer = timerReset;
	}
    protected override void updateModule()
    {
        base.updateModule();
        // Check passes when timer reaches zero, and each tap refills it. For example, with
        // timerReset 1 and taps at 0.4 s and 0.9 s, the module completes near 1.9 s.
        if (timer > 0) timer -= GameTime.deltaTime;
    }
    protected override bool check()
    {
        return timer <= 0;
    }
    protected void onReleaseOver(InputTouchFinger finger, RaycastHit2D hit)
    {
        count++;
        timer = timerReset;
        if (eventTarget != null) eventTarget.onEvent("tap", false);
    }
}
