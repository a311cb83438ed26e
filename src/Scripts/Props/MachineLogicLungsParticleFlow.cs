/*
 * Moves particles from a shared flow through lung doors. Each frame, particles in flowAll that lie
 * inside a door's collider may be captured into that door's inbound flow; when they die there,
 * they fill box1. Every conversionDelay seconds, box1 particles are removed and sent along a red
 * and then a blue transition flow into box2. Each red arrival raises the door's progression, which
 * decays after a quiet delay until the "done" event arrives. While the door-out prop is pressed,
 * box2 drains into flowDoorOut, and its particles re-enter flowAllBlue at the path's end.
 */
using UnityEngine;

public class MachineLogicLungsParticleFlow : MachineLogic {

    public TransformSystemFlow flowAll;
    public TransformSystemFlow flowAllBlue;

    [Range(0, 1)]
    public float chanceToPass;

    public float conversionDelay;

    [Header("Doors")]
    public doorLungs[] doors;

    [System.Serializable]
    public class doorLungs
    {
        [Header("References")]
        public TransformSystemFlow flowDoor;
    	public Collider2D collider;
        public ParticleSystem box1;
        public ParticleSystem box2;
        public TransformSystemFlow flowDoorOut;
        public EngineRange rangeProgression;

        [Range(0, 1)]
        public float progressionOut;

        /// <summary>
        /// These buffers are sized in Init to each system's maxParticles and reused for
        /// GetParticles.
        /// </summary>
        public ParticleSystem.Particle[] particlesInBox1;
        public ParticleSystem.Particle[] particlesInBox2;
        public TransformSystemFlow transitionFlowRed;
        public TransformSystemFlow transitionFlowBlue;
        public PropBase propDoorOut;
        public EngineRange box1Filling;
        public EngineRange box2Filling;

        [HideInInspector]
        public float timer;

        [HideInInspector]
        public MachineLogicLungsParticleFlow machineLogic;

        /// <summary>
        /// Counts particles both in transit on flowDoor and resting in box1. It caps capture, while
        /// numberOfParticlesBox1 alone caps arrivals.
        /// </summary>
        [HideInInspector]
        public int numberOfParticlesBox1AndFlowIN;

        [HideInInspector]
        public int numberOfParticlesBox1;
        [HideInInspector]
        public int numberOfParticlesBox2;
        public float EmissionRateOut;

        float progressDecreaseDelay;

        public bool Box1AndFlowINFull
        {
            get { return numberOfParticlesBox1AndFlowIN >= machineLogic.maxPartBox1; }
        }
        public bool Box1Full { get { return numberOfParticlesBox1 >= machineLogic.maxPartBox1; } }
        public bool Box2Full { get { return numberOfParticlesBox2 >= machineLogic.maxPartBox2; } }

        /// <summary>
        /// Reads the machineLogic capacities, so machineLogic must be set first. The lifetime of
        /// 999 keeps box particles alive until they are removed by hand. The buffer is twice the
        /// capacity with a floor of 20: for example, capacity 50 gives 100, and capacity 5 gives
        /// 20.
        /// </summary>
        public void Init()
        {
            int minParticleNumber = 20;
            var main = box1.main;
            main.startLifetime = 999;
            main.maxParticles = Mathf.Max(minParticleNumber, machineLogic.maxPartBox1 * 2);

            main = box2.main;
            main.startLifetime = 999;
            main.maxParticles = Mathf.Max(minParticleNumber, machineLogic.maxPartBox2 * 2);

            particlesInBox1 = new ParticleSystem.Particle[box1.main.maxParticles];
            particlesInBox2 = new ParticleSystem.Particle[box2.main.maxParticles];

            // The event chain: inbound death fills box1. A red transition death forwards the
            // particle to the blue flow and raises progress. A blue death fills box2, and an
            // outbound death spawns a particle in flowAllBlue.
            flowDoor.onParticleDie += addParticleToSystem1;
            flowDoorOut.onParticleDie += addParticleToFlowBlue;

            transitionFlowRed.onParticleDie += transitionFlowBlue.addParticle;
            transitionFlowRed.onParticleDie += increaseProgress;

            transitionFlowBlue.onParticleDie += addParticleToSystem2;
        }

        public void Update()
        {
            progressDecreaseDelay -= GameTime.deltaTime;
            // Decay starts only once progressDecreaseDelay seconds have passed since the last
            // increaseProgress. For example, at 1 per second after 0.5 s of no arrivals, the range
            // drops by about 1 each second.
            if (!machineLogic.levelEnded && progressDecreaseDelay <= 0)
                rangeProgression.addProgress(-machineLogic.progressionDecreasePerSecond * GameTime.deltaTime);


            if ((timer -= GameTime.deltaTime) < 0)
            {
                // Up to NumberOfConversionPerCycle conversions run per cycle. Each needs box1 to
                // be non-empty and box2 to be below its cap.
                for (int i = 0; i < machineLogic.NumberOfConversionPerCycle; i++)
                {
                    if (numberOfParticlesBox1 > 0 && !Box2Full)
                    {
                        removeParticleBox1();
                        addParticleToTransition();
                    }
                }

                timer = machineLogic.conversionDelay;
            }

            // EmissionRateOut counts down to the next outbound emission. Each emission adds
            // 1/rate/5 seconds, which is five times flowAll's rate. For example, rate 10 gives
            // 0.02 s. The while loop catches up when the countdown has overshot below zero.
            if (EmissionRateOut > 0)
                EmissionRateOut -= GameTime.deltaTime;
            else if (propDoorOut.isAtState("pressed") && numberOfParticlesBox2 > 0)
            {
                while (EmissionRateOut <= 0)
                {
                    removeParticleBox2();
                    EmissionRateOut += 1 / machineLogic.flowAll.getEmissionRate() / 5;
                    flowDoorOut.addParticle();
                }
            }

            // Box1's fill includes particles still in transit on flowDoor.
            box1Filling.setProgress(numberOfParticlesBox1AndFlowIN / (float)machineLogic.maxPartBox1);
            box2Filling.setProgress(numberOfParticlesBox2 / (float)machineLogic.maxPartBox2);
        }

        public void addParticleToFlowIN(Vector3 position)
        {
            // The in-transit count grows only when flowDoor.addParticle returns nonzero.
            if (flowDoor.addParticle(position) != 0)
                numberOfParticlesBox1AndFlowIN++;
        }
        public void addParticleToSystem1()
        {
            if (Box1Full)
                return;

            numberOfParticlesBox1++;
            box1.Emit(1);
        }
        public void addParticleToSystem2()
        {
            numberOfParticlesBox2++;
            box2.Emit(1);
        }

        public void addParticleToFlowBlue()
        {
            // The last point of the outbound path, offset by the flow's transform position,
            // becomes the spawn point in flowAllBlue, at progression progressionOut.
            Vector3 pos = flowDoorOut.path.path.getPoints().getLastValue() + flowDoorOut.transform.position;
            machineLogic.flowAllBlue.addParticle(pos, progressionOut);
        }

        public void addParticleToTransition()
        {
            transitionFlowRed.addParticle();
        }

        public bool removeParticleBox1()
        {
            // Both counters drop before the removal is attempted, whether or not the system still
            // holds a particle.
            numberOfParticlesBox1--;
            numberOfParticlesBox1AndFlowIN--;
            return removeFirstParticle(box1);
        }
        public bool removeParticleBox2()
        {
            numberOfParticlesBox2--;
            return removeFirstParticle(box2);
        }

        public bool removeFirstParticle(ParticleSystem system)
        {
            ParticleSystem.Particle[] particles = (system == box2) ? particlesInBox2 : particlesInBox1;
            int count = system.GetParticles(particles);
            if (count <= 0)
                return false;

            // Drops the first particle by shifting the rest left and writing back one fewer. For
            // example, [a,b,c] with count 3 becomes [b,c,c] with count 2, leaving b and c. The
            // break keeps i+1 inside the buffer when count fills it.
            for (int i = 0; i < count; i++)
            {
                if (i == particles.Length - 1)
                    break;

                particles[i] = particles[i + 1];
            }

            count--;

            system.SetParticles(particles, count);

            return true;
        }

        public void increaseProgress()
        {
            rangeProgression.addProgress(machineLogic.progressionIncreasePerParticle);
            // Each arrival restarts the quiet delay before decay.
            progressDecreaseDelay = machineLogic.progressDecreaseDelay;
        }
    }

    [Range(0, 1)]
    public float progressionIncreasePerParticle = 0.1f;
    public float progressionDecreasePerSecond = 1;
    public float progressDecreaseDelay = 0.5f;

    public int NumberOfConversionPerCycle = 2;
    public int maxPartBox1 = 50;
    public int maxPartBox2 = 50;

    /// <summary>
    /// Set by the "done" event. From then on, only the progression decay stops; conversion and
    /// emission keep running.
    /// </summary>
    bool levelEnded = false;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        for (int i = 0; i < doors.Length; i++)
        {
            // machineLogic must be assigned before Init, because Init reads the box capacities
            // from it.
            doors[i].machineLogic = this;
            doors[i].Init();
        }
    }

    protected override void updateEngine()
    {
        base.updateEngine();

        for (int i = 0; i < doors.Length; i++)
        {
            doors[i].Update();
            for (int j = 0; j < flowAll.particleTrackers.Count; j++)
            {
                var tracker = flowAll.particleTrackers[j];
                // Null, inactive and locked trackers are skipped.
                if (tracker.particle == null || !tracker.particle.gameObject.activeSelf || tracker._lock)
                    continue;
                // Capture happens when the random draw exceeds chanceToPass. For example, 0.3
                // gives about a 70% chance on each frame a particle spends inside the bounds.
                if (doors[i].collider.bounds.contains2D(tracker.particle.position) && !doors[i].Box1AndFlowINFull && Random.Range(0f, 1f) > chanceToPass)
                {
                    flowAll.particleTrackers[j].Disable();
                    doors[i].addParticleToFlowIN(tracker.particle.position);
                }
            }
        }
    }

    public override void eventSolving(string eventId)
    {
        base.eventSolving(eventId);

        if(eventId == "done")
        {
            levelEnded = true;
        }
    }
}
