/*
 * Turns particle emission on or off for the ParticleSystems under a target when launched. build
 * resolves the target by name if one is given and caches its systems. With withChildren set, the
 * cache includes systems on inactive children. On launch, each cached system gets its emission
 * flag, is optionally cleared, and is optionally played or stopped to match the flag.
 */
using UnityEngine;

public class PropParticleSystemEmissionSet : PropModule {

    [ComponentNamePickerAttribute(typeof(ParticleSystem),true)]
    public string targetName;
    public Transform target;
    public bool clearAliveParticles;
    public bool enableEmission = true;
    
    public bool refreshPlayingState = true;

    public bool withChildren = true;
    

    /// <summary>
    /// Starts empty, so launch does nothing if build never filled it.
    /// </summary>
    private ParticleSystem[] particleSystems = new ParticleSystem[0];

    public override string getSummary()
    {
        return "Dé/active l'émission de particules via un ou plusieurs ParticleSystem(s).";
    }

    protected override void build()
    {
        base.build();
        if (!string.IsNullOrEmpty(targetName))
        {
            target = PropBase.getPropBaseComponent<Transform>(this, targetName);
        }

        if (withChildren)
            particleSystems = target.GetComponentsInChildren<ParticleSystem>(true);
        else
            particleSystems = target.GetComponents<ParticleSystem>();
    }

    protected override void launch()
    {
        base.launch();
        foreach( ParticleSystem ps in particleSystems )
        {
            ParticleSystem.EmissionModule emission = ps.emission;
            emission.enabled = enableEmission;

            if( clearAliveParticles )
            {
                // Clearing removes particles that are already alive, not only future emissions.
                ps.Clear(withChildren);
            }

            if(refreshPlayingState)
            {
                // Play and Stop follow the emission flag, so a re-enabled system actually runs and
                // a disabled one halts.
                if( enableEmission )
                {
                    ps.Play(withChildren);
                }
                else
                {
                    ps.Stop(withChildren);
                }
            }
        }
    }
}
