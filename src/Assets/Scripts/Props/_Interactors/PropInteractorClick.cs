/*
 * Passes on a short tap: the touch must end within a time window and the interactor's progress
 * must move less than maxProgressChange. The timer starts at timing.y and counts down while
 * touching. On release it is checked against the window and reset to timing.y.
 */
using UnityEngine;

public class PropInteractorClick : PropModule 
{
    [ComponentNamePicker(typeof(InteractorBase), true)]
    public string interactorName;
	public InteractorBase interactor;
    public float maxProgressChange = 1f;
    public Vector2 timing = new Vector2(0.01f, 0.5f);
    float initialProgress;
    float timer;
    protected bool _done;

    //------------------------------------------
    public PropInteractorClick() { }
    public override string getSummary() { return "pass if the player tap and release his finger in a short time\nAND if the range did not move too much"; }
    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        if (!string.IsNullOrEmpty(interactorName) && interactor == null)
        {
            interactor = PropBase.getPropBaseComponent<InteractorBase>(this, interactorName);
            if (interactor == null) Debug.LogError("No interractor");
        }
    }
    protected override void launch()
    {
        base.launch();

        // timer equal to timing.y marks "no touch in progress".
        timer = timing.y;
        _done = false;
    }
    protected override bool check()
    {
        if (interactor.isTouching()) update_touching();
        else update_noTouching();

        return _done;
    }
    protected void update_touching()
    {
        // The first touching frame is found by the untouched timer value, and progress is recorded
        // there.
        if (timer == timing.y)
        {
            initialProgress = interactor.getProgress();
        }
        
        timer -= GameTime.deltaTime;
    }
    protected void update_noTouching()
    {
        // A release only counts if a touch was timed.
        if (timer < timing.y)
        {
            float change = Mathf.Abs(interactor.getProgress() - initialProgress);
            // Example: window (0.01, 0.5) and a 0.2s touch leave the timer at 0.3, which passes if
            // the progress moved less than 1. A 0.6s touch leaves -0.1 and fails.
            _done = timer > timing.x && timer < timing.y && change < maxProgressChange;
        }

        timer = timing.y;
    }
}
