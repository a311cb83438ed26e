/*
 * Plays, stops, or stops and clears ParticleSystemFlow components at launch. The components are
 * gathered once in build, from the transform found by targetName or else from the assigned target.
 * Inactive children are included when withChildren is set; otherwise only the target's own
 * component is used.
 */
using UnityEngine;

public class PropParticleFlowEmissionSet : PropModule
{

    [ComponentNamePicker(typeof(ParticleSystemFlow),true)]
    public string targetName;

    public Transform target;
    public bool withChildren = true;

    /// <summary>
    /// Starts empty so the launch loops do nothing before build fills it.
    /// </summary>
    private ParticleSystemFlow[] flows = new ParticleSystemFlow[0];
    public override string getSummary()
    {
        return "Contrôle la de/activation des Particules d'un/plusieurs ParticleSystemFlow(s)";
    }

    public ParticleSystemFlow.eFlowSetup action = ParticleSystemFlow.eFlowSetup.Enable;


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
            flows = target.GetComponentsInChildren<ParticleSystemFlow>(true);
        }
        else
        {
            flows = new ParticleSystemFlow[] { target.GetComponent<ParticleSystemFlow>() };
        }
    }

    protected override void launch()
    {
        base.launch();
        switch (action)
        {
            // None leaves every flow as it is.
            case ParticleSystemFlow.eFlowSetup.None:
                break;
            case ParticleSystemFlow.eFlowSetup.Enable:
                foreach (ParticleSystemFlow flow in flows)
                {
                    flow.play();
                }
                break;
            // Disable only stops emission; Stop below also clears.
            case ParticleSystemFlow.eFlowSetup.Disable:
                foreach (ParticleSystemFlow flow in flows)
                {
                    flow.stop();
                }
                break;
            // Stops and then clears each flow.
            case ParticleSystemFlow.eFlowSetup.Stop:
                foreach (ParticleSystemFlow flow in flows)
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
