using UnityEngine;

public static class ParticleSystemExtensions
{
	// a particle as the system would emit it at the given time (0-1 of its duration)
	public static void sample(this ParticleSystem system, ref ParticleSystem.Particle particle, float time)
	{
		ParticleSystem.MainModule main = system.main;
		particle.startLifetime = particle.remainingLifetime = main.startLifetime.sample(time, Random.value);
		particle.startSize = main.startSize.sample(time, Random.value);
		particle.startColor = main.startColor.color;
		particle.velocity = Vector3.forward * main.startSpeed.sample(time, Random.value);
		particle.position = Vector3.zero;
	}

	// the curve's value at the given time (0-1), random picking between its two constants or curves
	public static float sample(this ParticleSystem.MinMaxCurve curve, float time, float random)
	{
		switch (curve.mode)
		{
		case ParticleSystemCurveMode.Curve:
			return curve.curve.Evaluate(time) * curve.curveMultiplier;
		case ParticleSystemCurveMode.TwoCurves:
			return Mathf.Lerp(curve.curveMin.Evaluate(time), curve.curveMax.Evaluate(time), random) * curve.curveMultiplier;
		case ParticleSystemCurveMode.TwoConstants:
			return Mathf.Lerp(curve.constantMin, curve.constantMax, random);
		default:
			return curve.constant;
		}
	}
}
