using UnityEngine;
/// <summary>
/// This prop will skip to the next or previous state of the timeline
/// For that end scenario will be asked to do that.
/// </summary>
public class PropSkipTimeline : PropModule
{
    // ----------------------------------------------------------------------
    public enum Direction
    {
        Next,
        Previous,
    }
    // ----------------------------------------------------------------------
    public Direction direction = Direction.Next;
    // ----------------------------------------------------------------------
    public override string getSummary()
    // ----------------------------------------------------------------------
    {
        return "Skip to the next or previous state of the timeline";
    }
    // ----------------------------------------------------------------------
    protected override void launch()
    // ----------------------------------------------------------------------
    {
        base.launch();
        // Without a scenario the module does nothing beyond the base launch.
        PropScenario mScenario = PropScenario.getScenario();
        if (mScenario == null)
        {
            return;
        }

        // The directions are exclusive, so exactly one timeline event is raised.
        if (direction == Direction.Next)
        {
            mScenario.event_nextTimeline();
        }
        if (direction == Direction.Previous)
        {
            mScenario.event_previousTimeline();
        }
    }
}
