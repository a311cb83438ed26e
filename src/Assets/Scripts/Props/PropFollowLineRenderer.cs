/*
 * Moves a transform along a LineRenderer to the point given by an EngineRange's progress. launch
 * finds any empty reference by its picked name. check then repositions the target each time it
 * runs.
 */
using UnityEngine;

public class PropFollowLineRenderer : PropModule 
{
	[ComponentNamePicker(typeof(Transform), true)]
    public string targetName;
	public Transform target;
	
    [Header("")]
	[ComponentNamePicker(typeof(LineRenderer), true)]
    public string lineRendererName;
    public LineRenderer lineRenderer;

    [Header("")]
	[ComponentNamePicker(typeof(EngineRange), true)]
    public string rangeName;
	public EngineRange range;
	
	//----------------------------
	public PropFollowLineRenderer() { }
	
	protected override void launch()
	{
		base.launch();
		
		// Each reference is looked up only when it is null and its name is set, so inspector
		// assignments win.
		if(target == null && !string.IsNullOrEmpty(targetName))
		{
			target = PropBase.getPropBaseComponent<Transform>(this, targetName);
		}
		
		if(lineRenderer == null && !string.IsNullOrEmpty(lineRendererName))
		{
			lineRenderer = PropBase.getPropBaseComponent<LineRenderer>(this, lineRendererName);
		}
		
		if(range == null && !string.IsNullOrEmpty(rangeName))
		{
			range = PropBase.getPropBaseComponent<EngineRange>(this, rangeName);
		}
	}
	
	protected override bool check()
	{
        // The target's position is set to the line point at that progress.
        target.position = lineRenderer.getPositionAtProgress(range.getProgress());
        // check never returns true.
        return false;
	}

	public override string getSummary() { return "Make a transform follow a line renderer"; }
}
