/*
 * Moves a pool of sprite particles along the PathCatmullRom on the same object, without using
 * Unity's particle system. Each ParticleTracker owns one sprite under container and a lifetime.
 * Its progress along the path is 1 minus its remaining lifetime over its start lifetime. Its
 * position is offset from the path point by a random radius and angle around the path direction.
 * On enable, a coroutine sizes the pool from path length, speed and emission rate, then either
 * prewarms particles spread along the path or waits for startDelay. LateUpdate resizes the pool,
 * revives dead trackers at the emission rate, ages them, hides the ones that die and moves the
 * rest. addParticle lets a caller inject a particle that travels from a given point to its slot on
 * the path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HomoMachina;
using UnityEngine;

[RequireComponent(typeof(PathCatmullRom))]
public class TransformSystemFlow : MonoBehaviour
{
    public enum eFlowSetup {
        None,
        Enable,
        Disable,
        Stop
    }

    public enum eEmissionDelaySetup
    {
        Once,
        EveryTime
    }


    [SerializeField]
    private eEmissionDelaySetup emissionDelaySetup;
    /// <summary>
    /// Records that the Once delay has been spent, so later enables start emitting at once.
    /// </summary>
    private bool hasBeenDelayed;
    
    // Particle
    [Header("Particle parameters")]
    public Sprite targetToCopy;

    [SerializeField]
    public float startSpeed = 1;
    /// <summary>
    /// Each particle's speed is drawn uniformly from startSpeed plus or minus this value. Example:
    /// 1 ± 0.1 on a path of length 10 gives lifetimes between about 9.1 and 11.1 seconds.
    /// </summary>
    public float speedVariance = 0.1f;
    public Gradient ParticleColor;

    /// <summary>
    /// Particles per second. This also sets the pool size, as path duration times rate.
    /// </summary>
    [SerializeField] private float emissionRate = 25;
    public float size = 1;
    
    [SerializeField] private bool enableEmission = true;
    
    /// <summary>
    /// True while the start delay runs. LateUpdate does not revive particles until it clears.
    /// </summary>
    private bool delayEmission = false;
    private Coroutine coroutineOnEnable;
    
    /// <summary>
    /// One pooled particle. A tracker with remainingLifetime at or below zero is free for
    /// RenewDeadParticle to reuse.
    /// </summary>
    [Serializable]
    public class ParticleTracker
    {
        public Transform particle;
        public SpriteRenderer spriteRenderer;
        public float startLifetime;
        public float remainingLifetime;
        public float distance;
        public float rotation;
        public float pathProgression;

        /// <summary>
        /// While set, the particle is neither aged nor placed on the path. Instead it moves toward
        /// targetPos, as set up by addParticle.
        /// </summary>
        public bool _lock = false;
        public Vector3 targetPos = new Vector3(0,0,0);

        /// <summary>
        /// Creates the sprite on first use, then enables it and gives it a random gradient colour,
        /// radius and rotation, with a scale of startSize times 3. The lifetime is path length over
        /// a random speed, and the remaining part is reduced by how far along the particle starts.
        /// Example: length 10 and speed 2 give startLifetime 5, and an initialProgression of 0.4
        /// leaves 3.
        /// </summary>
        public void Revive(TransformSystemFlow Owner, float initialProgression, float startSpeed, float startSize = 1)
        {
            if (particle == null)
            {
                spriteRenderer = Owner.getItem(Vector3.zero);
                particle = spriteRenderer.transform;
            }
            
            spriteRenderer.sortingOrder = Owner.OrderInLayer;

            spriteRenderer.color = Owner.ParticleColor.Evaluate(UnityEngine.Random.Range(0,1f));

            particle.localScale = Vector3.one * startSize * 3f;
            enabled = true;
            
            _lock = false;
            
            // This value, between 0 and 1, scales the path point's size.y in setTrackerPosition,
            // which spreads particles across the path's width.
            this.distance = UnityEngine.Random.value;
            this.rotation = UnityEngine.Random.Range(0, 360f);
            this.pathProgression = initialProgression;
            this.startLifetime = Owner.path.path.length / UnityEngine.Random.Range(Owner.startSpeed - Owner.speedVariance, Owner.startSpeed + Owner.speedVariance);
            this.remainingLifetime = this.startLifetime * (1f - initialProgression);
        }

        public void Disable() {
            particle.gameObject.SetActive(false);
        }

        public void Enable() {
            particle.gameObject.SetActive(true);
        }

        /// <summary>
        /// Reflects activeSelf of the sprite's GameObject, so particle must already be set, as
        /// Revive ensures.
        /// </summary>
        public bool enabled {
            get {
                return particle.gameObject.activeSelf;
            }
            set {
                if(value)
                    Enable();
                else
                    Disable();
            }
        }
    }
    
    
    // CODE

    public Transform container;
    /// <summary>
    /// Invoked once per particle, when its lifetime runs out while it is still visible.
    /// </summary>
    public Action onParticleDie;

    [HideInInspector]
    public List<ParticleTracker> particleTrackers = new List<ParticleTracker>();
    
    [HideInInspector]
    public PathCatmullRom path;
    
    /// <summary>
    /// Time to traverse the path at startSpeed, written by findRecommendedMaxParticles.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    public float duration = 5f;
    
    /// <summary>
    /// Target pool size. It is -1 when container or path is missing, or when the path length or
    /// speed is not positive.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    public int recommendedMaxParticles;

    [Header("Others")]
    public bool prewarm;
    public float startDelay;
    public int OrderInLayer;

    /// <summary>
    /// Seconds between emissions; for example, 25 per second gives 0.04. A rate of zero or less
    /// gives 0, which keeps RenewAllDeadParticle from emitting.
    /// </summary>
    private float getEmissionRateDelta()
    {
        if (emissionRate <= 0) return 0;
        return 1.0f / emissionRate;
    }

    /// <summary>
    /// Stops any earlier enable coroutine, so only one sizing and delay sequence runs.
    /// </summary>
    private void OnEnable() {
        if(coroutineOnEnable != null)
            StopCoroutine(coroutineOnEnable);
        
        coroutineOnEnable = StartCoroutine(onEnable());
    }

    public void play() {
        enableEmission = true;
    }
    
    public void stop() {
        enableEmission = false;
    }

    public void clear() {
        clearContainer();
    }
    
    /// <summary>
    /// Countdown in seconds to the next emission.
    /// </summary>
    private float emissionRateTracker = 0;

    /// <summary>
    /// Resolves the path, sizes the pool, and primes the emission timer to one interval, so the
    /// first emission waits that long.
    /// </summary>
    IEnumerator onEnable() {
        if(path == null)
            path = GetComponent<PathCatmullRom>();

        computeRecommendedMaxParticles();
        generate();

        emissionRateTracker = getEmissionRateDelta();
        
        if(prewarm)
        {
            // Prewarm spreads particles evenly along the path. With 4 particles they start at
            // progress 0, 0.25, 0.5 and 0.75, each with its remaining life cut to match.
            int nbParticles = Mathf.Min(recommendedMaxParticles, particleTrackers.Count);
            if (nbParticles > 0)
            {
                float deltaPrewarm = 1f / nbParticles;
                for (int i = 0; i < nbParticles; i++)
                {
                    float progress = i * deltaPrewarm;
                    particleTrackers[i].Revive(this, progress, startSpeed, size);
                    particleTrackers[i].pathProgression = progress;
                }
            }
        }else if (Application.isPlaying)
        {
            float delayStartTime = startDelay;
            if (delayStartTime > 0.0f)
            {
                delayEmission = true;
                switch (emissionDelaySetup)
                {
                    case eEmissionDelaySetup.Once:
                    {
                        // With Once, later enables skip the wait but still clear delayEmission.
                        if (!hasBeenDelayed)
                        {
                            hasBeenDelayed = true;
                            yield return new WaitForSeconds(delayStartTime);
                        }
                        delayEmission = false;
                    }
                        break;
                    case eEmissionDelaySetup.EveryTime:
                    {
                        yield return new WaitForSeconds(delayStartTime);
                        delayEmission = false;
                    }
                        break;
                }
            }
        }
        
        yield return null;
    }

    private void generate()
    {
        //try to recyled trackers
        if (particleTrackers.Count == 0)
        {
            // A list created with this capacity fills exactly recommendedMaxParticles trackers.
            particleTrackers = new List<ParticleTracker>(recommendedMaxParticles);
            for (int i = 0; i < particleTrackers.Capacity; i++)
                particleTrackers.Add(new ParticleTracker());
        }
        else if(particleTrackers.Count < recommendedMaxParticles)
        {
            for (int i = particleTrackers.Count; i < recommendedMaxParticles; i++)
                particleTrackers.Add(new ParticleTracker());
        }
        else
        {
            // Shrinking removes trackers from the end of the list, destroying each one's sprite,
            // until the count matches.
            for (int i = particleTrackers.Count - recommendedMaxParticles; i > 0; i--)
            {                
                if (particleTrackers[particleTrackers.Count - 1].particle != null)
                    GameObject.Destroy(particleTrackers[particleTrackers.Count - 1].particle.gameObject);

                particleTrackers.removeLast();
            }
        }
    }

    private int findRecommendedMaxParticles()
    {
        if (container != null && path != null)
        {
            var startSpeed = this.startSpeed;
            if (path.path.length > 0 && startSpeed > 0.0f)
            {
                // Example: length 10 and speed 2 give a duration of 5, and at 25 per second the
                // pool holds 125 particles, enough to cover one full trip along the path.
                duration = path.path.length / startSpeed;
                return Mathf.RoundToInt(duration * emissionRate);
            }
        }
    
        return -1;
    }

    private void computeRecommendedMaxParticles()
    {
        recommendedMaxParticles = findRecommendedMaxParticles(); 
    }
    
    private void LateUpdate()
    {
        // Fewer than two children under this transform skips the whole update for the frame.
        if (transform.childCount < 2) return;
        
        // The pool is resized here whenever recommendedMaxParticles differs from the tracker
        // count, for instance after addParticle has raised it.
        if(recommendedMaxParticles != particleTrackers.Count)
            generate();
        
        if (enableEmission && !delayEmission)
            RenewAllDeadParticle();

        // The timer counts down only while positive. RenewAllDeadParticle adds intervals back once
        // it reaches zero or below.
        if(emissionRateTracker > 0)
            emissionRateTracker -= GameTime.deltaTime;

        ParticleTracker tracker = null;
        for (int i = 0; i < particleTrackers.Count;i++)
        {
            tracker = particleTrackers[i];
            
            // Locked particles do not age, so they stay alive until they arrive.
            if (tracker.remainingLifetime > 0 && !tracker._lock)
                tracker.remainingLifetime = tracker.remainingLifetime - GameTime.deltaTime;
            
            // A dying tracker is hidden once, because after that enabled is false. It stays in the
            // pool for reuse.
            if(tracker.remainingLifetime < 0 && tracker.enabled) {
                if (onParticleDie != null)
                    onParticleDie();
                tracker.enabled = false;
            }
            
            if (tracker.remainingLifetime > 0 && !tracker._lock)
                setTrackerPosition(tracker);

            // A locked particle moves toward its path slot at startSpeed units per second. It
            // unlocks on arrival and then continues along the path from its unchanged lifetime.
            if (tracker._lock)
            {
                tracker.particle.position =
                    Vector3.MoveTowards(tracker.particle.position, tracker.targetPos, startSpeed * GameTime.deltaTime);
                
                if (tracker.particle.position == tracker.targetPos)
                    tracker._lock = false;
            }
        }
    }

    private void setTrackerPosition(ParticleTracker tracker)
    {
        // The path point is sampled from the stored progression, which is then recomputed from the
        // lifetime for the next call.
        var pathPoint = path.path.GetPathPoint(tracker.pathProgression * path.path.length);
        tracker.pathProgression = 1 - tracker.remainingLifetime / tracker.startLifetime;
        // The offset is distance times the point's size.y, along the up vector rotated by the
        // tracker's angle around forward. The object's position is added on top.
        pathPoint.point += tracker.distance * pathPoint.size.y * (Quaternion.AngleAxis(tracker.rotation, pathPoint.forward) * pathPoint.up) + transform.position;
        
        tracker.particle.position = pathPoint.point;
        tracker.particle.lookAt2D(pathPoint.point + pathPoint.forward);
    }

    /// <summary>
    /// Revives the first tracker with no remaining lifetime and returns it, or returns null if none
    /// is free. It returns on the first success, so at most one tracker is revived per call.
    /// </summary>
    private ParticleTracker RenewDeadParticle(int count, float time)
    {
        for (int j = 0; j < count; j++)
        {
            for (int i = 0; i < particleTrackers.Count; i++)
                if (particleTrackers[i].remainingLifetime <= 0)
                {
                    particleTrackers[i].Revive(this, time, startSpeed, size);
                    return particleTrackers[i];
                }
        }

        return null;
    }

    public float getEmissionRate()
    {
        return emissionRate;
    }

    /// <summary>
    /// Changes the rate used for spacing emissions. The pool size is recomputed only on enable, in
    /// the selected-object gizmo, or by addParticle.
    /// </summary>
    public void setEmissionRate(float newRate)
    {
        emissionRate = newRate;
    }
    
    /// <summary>
    /// Creates a new GameObject with a SpriteRenderer showing targetToCopy, sets it at position,
    /// then parents it to container while keeping its world position.
    /// </summary>
    public SpriteRenderer getItem(Vector3 position)
    {
        var tempGo = new GameObject().transform;
        var sr = tempGo.gameObject.AddComponent<SpriteRenderer>();
        sr.sprite = targetToCopy;
        tempGo.position = position;
        tempGo.SetParent(container);
        return sr;
    }

    
    /// <summary>
    /// Destroys every tracker's sprite and empties the list. The next LateUpdate that runs then
    /// rebuilds a fresh pool through generate.
    /// </summary>
    public void clearContainer() {
        while (particleTrackers.Count > 0)
        {
            if (particleTrackers[particleTrackers.Count - 1].particle != null) {
                GameObject.Destroy(particleTrackers[particleTrackers.Count - 1].particle.gameObject);
            }

            particleTrackers.removeLast();
        }
    }

    /// <summary>
    /// Keeps path and recommendedMaxParticles up to date in the editor while the object is
    /// selected.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (path == null) {
            path = GetComponent<PathCatmullRom>();

            if(path == null)
                Debug.LogError("Please add a pathCatmullRoom here", this.gameObject);
        }

        computeRecommendedMaxParticles();
    }

    /// <summary>
    /// Emits while the timer is due: each pass adds one interval and revives one tracker. The pass
    /// cap is ceil(1/emissionRate), which is 1 for any rate of at least one per second. If no
    /// tracker is free, the timer is pushed above zero in frame-time steps, so emission waits
    /// instead of piling up.
    /// </summary>
    public void RenewAllDeadParticle()
    {
        float dt = GameTime.deltaTime;
        float emissionRateDelta = getEmissionRateDelta();

        bool found = false;
        int cpt = 0;
        while (emissionRateTracker <= 0 && emissionRateDelta > 0 && cpt < Mathf.CeilToInt(1f / emissionRate))
        {
            cpt++;
            
            emissionRateTracker += emissionRateDelta;
            found = RenewDeadParticle(1, 0) != null;

            if(!found)
            {
                while (emissionRateTracker <= 0)
                {
                    emissionRateTracker += dt;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Revives a tracker at progress, growing the pool when none is free. The rate rises by speed
    /// over length, which adds one to the pool size; for example, length 10 and speed 2 add 0.2 per
    /// second. The particle is placed on its path slot, that slot is locked as its target, and the
    /// particle then jumps to position. The method returns the distance left to travel, or 0 if no
    /// tracker could be revived.
    /// </summary>
    public float addParticle(Vector3 position, float progress = 0)
    {
        var particle = RenewDeadParticle(1, progress);
        if (particle == null)
        {
            emissionRate += startSpeed / path.path.length;

            recommendedMaxParticles = findRecommendedMaxParticles();
            computeRecommendedMaxParticles();
            generate();

            particle = RenewDeadParticle(1, progress);
        }

        if (particle == null)
        {
            return 0;
        }
        
        setTrackerPosition(particle);
        particle._lock = true;
        
        var targetPos = particle.particle.position;
        particle.targetPos = targetPos;
        particle.particle.position = position;
        
        return Vector3.Distance(position, targetPos);
    }
    
    /// <summary>
    /// Grows the pool the same way as the positional overload. The revived particle starts at
    /// progress 0 and follows the path normally, without locking.
    /// </summary>
    public void addParticle()
    {
        var particle = RenewDeadParticle(1, 0);
        if (particle == null)
        {
            emissionRate += startSpeed / path.path.length;

            recommendedMaxParticles = findRecommendedMaxParticles();
            computeRecommendedMaxParticles();
            generate();
            
            particle = RenewDeadParticle(1, 0);
        }

        if (particle == null)
        {
            Debug.Log("FUCK, NO PARTICLE");
            return;
        }
    }
}
