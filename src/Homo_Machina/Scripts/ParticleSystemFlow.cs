/*
 * Moves a ParticleSystem's particles along the sibling PathCatmullRom by hand. Enabling turns off
 * the built-in emission and shape modules and allocates a pool of ParticleTracker sized to
 * maxParticles. It then prewarms or waits out a start delay. Each LateUpdate revives dead trackers
 * at emissionRate and advances every living tracker along the path, offset around it. It then
 * hands only the living particles to SetParticles. play, stop, clear and setColor act on that same
 * pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(ParticleSystem))]
[RequireComponent(typeof(HomoMachina.PathCatmullRom))]
public class ParticleSystemFlow : MonoBehaviour
{	
	public enum eFlowSetup
	{
		None,
		Enable,
		Disable,
		Stop,
	}

	public enum eEmissionDelaySetup
	{
		Once,
		EveryTime,
	}

	/// <summary>
	/// Pool entry: a particle copy plus its path state. distance and rotation place it around the
	/// curve, pathProgression is its 0..1 position along it, and remainingLifetime above 0 marks it
	/// alive.
	/// </summary>
	public class ParticleTracker
	{
		public ParticleSystem.Particle particle;

		public float startLifetime;
		public float remainingLifetime;

		public float speed;
		public float distance;
		public float rotation;
		public float pathProgression;
		public bool destroyed;

		public void Revive(ParticleSystem systemRef, float time)
		{
			distance = UnityEngine.Random.value;
			rotation = UnityEngine.Random.Range(0f, 360f);
			// Revived particles restart at the head of the path; speed and lifetime come from the
			// freshly sampled particle.
			pathProgression = 0f;

			systemRef.sample(ref particle, time);

			speed = particle.velocity.magnitude;

			remainingLifetime = startLifetime = particle.startLifetime;

			destroyed = false;
		}
	}

	[SerializeField] private eEmissionDelaySetup emissionDelaySetup;

	[SerializeField] private bool enableEmission = true;

	[SerializeField] private float emissionRate = 25;
	public bool useParticleSystemLifetime;

	[SerializeField][Tooltip("Only work if the rotation of the particleSystem is 0,0,0")] private Collider2D[] killboxColliders = new Collider2D[0];

	/// <summary>
	/// Estimated particle count needed to fill the path at the slowest start speed; it caps the
	/// prewarm count.
	/// </summary>
	[SerializeField][HideInInspector] private int recommendedMaxParticles = 0;

	private bool hasBeenDelayed;
	private bool delayEmission;

	private Coroutine coroutineOnEnable;
	/// <summary>
	/// Seconds until the next emission; a value at or below zero means emissions are owed.
	/// </summary>
	private float emissionRateTracker = 0;

	/// <summary>
	/// Elapsed fraction of the system duration, wrapping at 1, used as the sample time when
	/// reviving.
	/// </summary>
	private float systemDurationRatio = 0;
	
	private int particleCount;
	private ParticleTracker[] particleTrackers;
	private ParticleSystem.Particle[] particles;

	private ParticleSystem systemRef;
	private HomoMachina.PathCatmullRom path;

	public void clear()
	{
		particleTrackers = new ParticleTracker[0];
		particles = new ParticleSystem.Particle[0];
		particleCount = 0;
		systemRef.Clear();
	}

	public void play()
	{
		enableEmission = true;
		if(particleCount==0)
		{
			generate();
		}
	}

	public void stop()
	{
		enableEmission = false;
	}

	private float getEmissionRateDelta()
	{
		// Rate 25 gives 0.04 s between emissions. A rate of 0 or less gives 0, which keeps
		// LateUpdate's emission loop from running.
		return emissionRate<=0? 0 : 1/emissionRate;
	}

	void OnEnable()
	{
		if (coroutineOnEnable != null)
			StopCoroutine(coroutineOnEnable);
		// StartCoroutine runs up to the first yield at once, so the pool exists before OnEnable
		// returns.
		coroutineOnEnable = StartCoroutine(onEnable());
	}

	void OnDisable()
	{
		if(coroutineOnEnable != null)
			StopCoroutine(coroutineOnEnable);
		
		foreach(ParticleTracker pt in particleTrackers)
		{
			pt.particle.remainingLifetime = 0;
		}
	}
	private IEnumerator onEnable()
	{
		if(path == null)
		{
			path = GetComponent<HomoMachina.PathCatmullRom>();
		}

		if(systemRef == null)
		{
			systemRef = GetComponent<ParticleSystem>();
		}
		
		var emissionModule = systemRef.emission;
		// Built-in emission and shape stay off because this component places every particle
		// itself.
		emissionModule.enabled =  false;
		var shapeModule = systemRef.shape;
		shapeModule.enabled = false;

		computeRecommendedMaxParticles();

		generate();

		emissionRateTracker = getEmissionRateDelta();

		if(systemRef.main.prewarm)
		{
			// With max 4, start times are 0, 0.25, 0.5 and 0.75. Each tracker starts that far
			// along the path with its lifetime cut by the same fraction, so the path looks already
			// filled.
			int max = Mathf.Min(recommendedMaxParticles, particleTrackers.Length);
			if(max > 0)
			{
				float timeStep = 1f/max;
				for(int i=0;i<max;++i)
				{
					float startTime = i*timeStep;
					particleTrackers[i].Revive(systemRef, startTime);
					particleTrackers[i].remainingLifetime *= 1 - startTime;
					particleTrackers[i].pathProgression = startTime;
				}
			}
		}
		else if(Application.isPlaying)
		{
			float delayStartTime = systemRef.main.startDelay.sample(0f, UnityEngine.Random.value);

			if(delayStartTime > 0)
			{
				delayEmission = true;

				switch (emissionDelaySetup)
				{
				case eEmissionDelaySetup.Once:
					// Once: only the first enable waits; later enables clear delayEmission
					// straight away.
					if(!hasBeenDelayed)
					{
						hasBeenDelayed = true;

						yield return new WaitForSeconds(delayStartTime);
					}
					delayEmission = false;
					
					break;
				case eEmissionDelaySetup.EveryTime:
					yield return new WaitForSeconds(delayStartTime);
					delayEmission = false;
					break;
				}
			}
		}
		yield return null;
	}

	private void generate()
	{
		// A fresh pool drops every tracked particle, which is why play calls this only when no
		// particle is counted.
		particles = new ParticleSystem.Particle[systemRef.main.maxParticles];
		particleTrackers = new ParticleTracker[particles.Length];
		for(int i=0;i<particleTrackers.Length;i++)
		{
			particleTrackers[i] = new ParticleTracker();
		}
	}

	private int findRecommendedMaxParticles()
	{
		if (systemRef != null && path != null)
		{
			float minSystemSpeed = 0;

			var particleMinMax = systemRef.main.startSpeed;
			switch (particleMinMax.mode)
			{

			case ParticleSystemCurveMode.Constant:
				minSystemSpeed = particleMinMax.constant;
				break;
			case ParticleSystemCurveMode.Curve:
				minSystemSpeed = particleMinMax.curve.findLowestValue();
				break;
			case ParticleSystemCurveMode.TwoCurves:
				minSystemSpeed = Mathf.Min(particleMinMax.curveMin.findLowestValue(), particleMinMax.curveMax.findLowestValue());
				break;
			case ParticleSystemCurveMode.TwoConstants:
				minSystemSpeed = Mathf.Min(particleMinMax.constantMin, particleMinMax.constantMax);
				break;
			}

			if(path.path.length > 0 && minSystemSpeed > 0)
			{
				// Time for the slowest particle to cross the path, times emissions per second:
				// length 10, speed 2 and rate 25 give 125.
				return Mathf.FloorToInt((path.path.length / minSystemSpeed) * emissionRate);
			}
		}
		return 0;
	}

	private void computeRecommendedMaxParticles()
	{
		recommendedMaxParticles = findRecommendedMaxParticles();
	}

	void LateUpdate()
	{
		var DT = GameTime.deltaTime;
		DT *= systemRef.main.simulationSpeed;

		if (transform.childCount < 2)
			return;

		if(enableEmission && !delayEmission)
		{
			systemDurationRatio = (systemDurationRatio + DT / systemRef.main.duration) % 1;

			float deltaTimeCap = getEmissionRateDelta();
			// Each pass adds one interval and revives one particle, so a long frame catches up. A
			// tracker at −0.06 with 0.04 intervals revives two.
			while (emissionRateTracker <= 0 && deltaTimeCap > 0)
			{
				emissionRateTracker += deltaTimeCap;
				
				RenewDeadParticle(1, systemDurationRatio);
			}
			emissionRateTracker -= DT;
		}

		foreach(ParticleTracker pT in particleTrackers)
		{
			if (pT.remainingLifetime > 0)
			{
				if(useParticleSystemLifetime)
				{
					// This countdown uses game delta without simulationSpeed. The other branch
					// ties lifetime to the path: progression 0.75 with startLifetime 4 leaves 1,
					// reaching 0 at the path's end.
					pT.remainingLifetime -= GameTime.deltaTime;
				}
				else
				{
					pT.remainingLifetime = (1 - pT.pathProgression) * pT.startLifetime;
				}
				pT.particle.remainingLifetime = pT.remainingLifetime;
			}
		}

		HomoMachina.PathPoint tempPoint;
		float pathLength = path.path.length;
		foreach(ParticleTracker pT in particleTrackers)
		{
			if (pT.remainingLifetime > 0)
			{
				tempPoint = path.path.GetPathPoint(pT.pathProgression * pathLength);
				
				// size.z scales speed locally, and dividing by the path length turns distance into
				// progression.
				pT.pathProgression += (pT.speed * tempPoint.size.z * DT) / pathLength;
				
				// The up vector is rotated around forward by rotation and scaled by distance ×
				// size.y, spreading particles around the curve.
				tempPoint.point += pT.distance * tempPoint.size.y * (Quaternion.AngleAxis(pT.rotation, tempPoint.forward) * tempPoint.up);
				
				// The test uses last frame's particle position plus the object position, in 2D. A
				// killed particle is parked at x = 500 and stays destroyed until revived, yet it
				// counts as alive until its lifetime ends.
				if (pT.destroyed || isInKillbox((Vector2)pT.particle.position + (Vector2)this.transform.position))
				{
					pT.particle.position = Vector3.right * 500;
					pT.destroyed = true;
				}
				else
				{
					pT.particle.position = tempPoint.point;
				}

				pT.particle.velocity = tempPoint.forward;
			}
		}

		particleCount = 0;

		// Living particles are packed at the front so SetParticles reads only the first
		// particleCount.
		foreach (ParticleTracker pT in particleTrackers)
		{
			if (pT.remainingLifetime > 0)
			{
				particles[particleCount] = pT.particle;
				particleCount += 1;
			}
		}

		systemRef.SetParticles(particles, particleCount);
	}

	private void RenewDeadParticle(int count, float time)
	{
		// find dead Particles
		for (int loop = 0; loop < count; ++loop)
		{
			// Revives the first dead tracker; when every tracker is alive the emission is skipped.
			for (int i = 0; i < particleTrackers.Length; i++)
			{
				if (particleTrackers[i].remainingLifetime <= 0)
				{
					particleTrackers[i].Revive(systemRef, time);
					break;
				}
			}
		}
	}

	public float getEmissionRate()
	{
		return emissionRate;
	}
	public void setEmissionRate(float newRate)
	{
		emissionRate = newRate;
	}

	private bool isInKillbox(Vector2 position)
	{
		if(killboxColliders == null)
		{
			return false;
		}

		for (int i = 0; i < killboxColliders.Length; ++i)
		{
			if(killboxColliders[i].bounds.contains2D(position))
			{
				return true;
			}
		}
		return false;
	}

	public void setColor(Color color, BoxCollider2D activeZone = null)
	{
		int changeCount = 0, doneCount = 0;
		float speedColor = 2.0f;
		// Color channels move 2 units per second and alpha 1, by Time.deltaTime per call, so red
		// going from 0 to 1 takes 0.5 s of calls.
		float speedAlpha = 1.0f;
		
		foreach (ParticleTracker pT in particleTrackers)
		{
			if(pT.remainingLifetime <= 0)
			{
				continue;
			}
			
			ParticleSystem.Particle p = pT.particle;

			bool inactiveZone = true;
			// The zone is tested in world space; with no zone, every living particle changes.
			if(activeZone != null && !activeZone.bounds.contains2D(p.position + this.transform.position))
			{
				inactiveZone = false;
			}
			
			if(inactiveZone)
			{
				Color c = p.startColor;
				c.r = Mathf.MoveTowards(c.r, color.r, Time.deltaTime * speedColor);
				c.g = Mathf.MoveTowards(c.g, color.g, Time.deltaTime * speedColor);
				c.b = Mathf.MoveTowards(c.b, color.b, Time.deltaTime * speedColor);
				c.a = Mathf.MoveTowards(c.a, color.a, Time.deltaTime * speedAlpha);

				p.startColor = c;

				changeCount++;
			}
			
			// Particle is a struct, so the edited copy must be stored back.
			pT.particle = p;
			doneCount++;
		}
	}
}
