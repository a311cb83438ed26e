/*
 * Recolors the sibling ParticleSystemFlow from a progress value. Each frame, while the flow is
 * enabled and targetRange is live, it reads targetRange.getProgress and tests the couples in
 * order. It passes the color of the first couple whose comparison holds, together with activeZone,
 * to the flow's setColor.
 */
using System;
using UnityEngine;

public class ParticleSystemColoration : MonoBehaviour
{
	[Serializable]
	public struct ParticleSystemColorationCouple
	{
		public MathTools.eComparisonType comparaison;

		public float range;
		public Color color;
	}

	private ParticleSystemFlow _flow;

	public BoxCollider2D activeZone;

	public EngineRange targetRange;

	public ParticleSystemColorationCouple[] couples;


	void Awake()
	{
		_flow = GetComponent<ParticleSystemFlow> ();
		// Without a flow the component disables itself, so Update never runs with a null flow.
		if (_flow == null) 
		{
			Debug.LogWarning("need flow");
			enabled = false;
			return;
		}
	}

	void Update()
	{
		if (!_flow.enabled)
			return;

		if (!targetRange.isLive ())
			return;
		solveColor();
	}

	private void solveColor()
	{
		float range = targetRange.getProgress ();
		// The first match wins. With [Lower 0.5 → red, GreaterEqual 0.5 → blue], a progress of 0.3
		// picks red.
		for (int i = 0; i < couples.Length; ++i) 
		{
			if(solveCouple(range, couples[i]))
			{
				_flow.setColor (couples [i].color, activeZone);
				break;
			}
		}
	}
	
	private bool solveCouple(float range, ParticleSystemColorationCouple couple)
	{
		switch (couple.comparaison) 
		{

		// Exact float equality here, unlike MathTools.comparisonCheck, which uses
		// Mathf.Approximately.
		case MathTools.eComparisonType.Equal:
			if(range == couple.range)
			{
				return true;
			}
			break;
		case MathTools.eComparisonType.Greater:
			if(range > couple.range)
			{
				return true;
			}
			break;
		case MathTools.eComparisonType.GreaterEqual:
			if(range >= couple.range)
			{
				return true;
			}
			break;
		case MathTools.eComparisonType.Lower:
			if(range < couple.range)
			{
				return true;
			}
			break;
		case MathTools.eComparisonType.LowerEqual:
			if(range <= couple.range)
			{
				return true;
			}
			break;
		}
		
		return false;
	}
}
