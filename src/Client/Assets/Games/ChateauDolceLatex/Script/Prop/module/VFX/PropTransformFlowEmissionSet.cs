/*
 * Plays, stops, or stops and clears TransformSystemFlow components at launch. They are gathered
 * once in build, from the transform found by targetName or else from the assigned target. Inactive
 * children are included when withChildren is set; otherwise only the target's own component is
 * used.
 */
using UnityEngine;

public class PropTransformFlowEmissionSet : PropModule
{

    [ComponentNamePicker(typeof(ParticleSystemFlow),true)]
    public string targetName;

    public Transform target;
    public bool withChildren = true;

    /// <summary>
    /// Starts empty so the launch loops do nothing before build fills it.
    /// </summary>
    private TransformSystemFlow[] flows = new TransformSystemFlow[0];
    public override string getSummary()
    {
        return "Contrôle la de/activation des Particules d'un/plusieurs ParticleSystemFlow(s)";
    }

    public TransformSystemFlow.eFlowSetup action = TransformSystemFlow.eFlowSetup.Enable;


    protected override void build()
    {
        base.build();
        if (!string.IsNullOrEmpty(targetName))
        {
            // A name lookup replaces any target assigned in the inspector.
            target = PropBase.getPropBaseComponent<Transform>(this, targetName);
        }
        if (withChildren)
        {
            // Passing true includes inactive children.
            flows = target.GetComponentsInChildren<TransformSystemFlow>(true);
        }
        else
        {
            TransformSystemFlow flow = target.GetComponent<TransformSystemFlow>();
            // A target without the component gives an empty array, so launch then does nothing.
            flows = flow != null ? new TransformSystemFlow[] { flow } : new TransformSystemFlow[0];
        }
    }

    protected override void launch()
    {
        base.launch();
        switch (action)
        {
            // None leaves every flow as it is.
            case TransformSystemFlow.eFlowSetup.None:
                break;
            case TransformSystemFlow.eFlowSetup.Enable:
                foreach (TransformSystemFlow flow in flows)
                {
                    flow.play();
                }
                break;
            // Disable only stops; Stop below also clears each flow.
            case TransformSystemFlow.eFlowSetup.Disable:
                foreach (TransformSystemFlow flow in flows)
                {
                    flow.stop();
                }
                break;
            // Stops and then clears each flow.
            case TransformSystemFlow.eFlowSetup.Stop:
                foreach (TransformSystemFlow flow in flows)
                {
                    flow.stop();
                    flow.clear();
                }
                break;
            default:
                break;
        }
    }
}
