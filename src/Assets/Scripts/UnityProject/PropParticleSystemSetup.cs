/*
 * Plays, pauses, stops or clears the ParticleSystems found under a target when launched. setup
 * resolves the target by name when targetName is set. It then fills particleSystemTargets from the
 * target alone, or from the target and its children, replacing any list set in the inspector.
 * launch applies the chosen action to each system in the array and passes withChildren through.
 */
using UnityEngine;

public class PropParticleSystemSetup : PropModule {
    public enum eParticleSystemSetup {
        Play,
        Pause,
        Stop,
        Clear
    }

    [ComponentNamePickerAttribute(typeof(ParticleSystem),true)]
    public string targetName;
    public Transform target;
    public eParticleSystemSetup particleSystemSetup;
    
    /// <summary>
    /// Public, but setup overwrites this array every time it runs.
    /// </summary>
    public ParticleSystem[] particleSystemTargets;

    public bool withChildren = true;

    public override string getSummary()
    {
        return "Play/Stop/Clear de particules via un ou plusieurs ParticleSystem(s).";
    }

    public override void setup()
    {
        base.setup();
        
        if (!string.IsNullOrEmpty(targetName))
        {
            target = PropBase.getPropBaseComponent<Transform>(this, targetName);
        }        
        
        if (withChildren)
            particleSystemTargets = target.GetComponentsInChildren<ParticleSystem>(withChildren);
        else
            particleSystemTargets = target.GetComponents<ParticleSystem>();
    }
    
    protected override void launch()
    {
        base.launch();
        
        // Each action has its own loop. An empty array makes launch do nothing.
        switch (particleSystemSetup)
        {
            case eParticleSystemSetup.Play:
                foreach (ParticleSystem ps in particleSystemTargets)
                {
                    ps.Play(withChildren);
                }
                break;
            case eParticleSystemSetup.Pause:
                foreach (ParticleSystem ps in particleSystemTargets)
                {
                    ps.Pause(withChildren);
                }
                break;
            case eParticleSystemSetup.Stop:
                foreach (ParticleSystem ps in particleSystemTargets)
                {
                    ps.Stop(withChildren);
                }
                break;
            case eParticleSystemSetup.Clear:
                foreach (ParticleSystem ps in particleSystemTargets)
                {
                    ps.Clear(withChildren);
                }
                break;
        }
    }
}
