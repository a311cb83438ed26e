/*
 * Turns several Animators on or off in one step. setup fills in each entry's missing Animator from
 * its picked name, and launch writes each entry's isEnabled to its Animator.
 */
using UnityEngine;
using System;

public class PropAnimatorsSetEnabled : PropModule
{
	[Serializable]
	public class AnimatorEnabler
	{
		[ComponentNamePicker(typeof(Animator), true)] public string animatorName;
		[ComponentPicker] public Animator animator;
		public bool isEnabled;

		//-------------------------
		public void apply()
		{
			animator.enabled = isEnabled;
		}
	}
	/// <summary>
	/// Starts empty, so a module with no entries does nothing in either setup or launch.
	/// </summary>
	public AnimatorEnabler[] animators = new AnimatorEnabler[0];
	
	//---------------------------
	public PropAnimatorsSetEnabled() { }
	public override string getSummary() { return "De/active plusieurs Animators"; }
	public override void setup()
	{
		base.setup();

		for (int i = 0; i < animators.Length; i++)
		{
			// Entries that already hold an Animator keep it; lookup happens only when the field is
			// null and a name is given.
			if (animators[i].animator == null && !string.IsNullOrEmpty(animators[i].animatorName))
			{
				animators[i].animator = PropBase.getPropBaseComponent<Animator>(this, animators[i].animatorName);
			}
		}
	}
	//---------------------------
	protected override void launch()
	{
		base.launch();
		foreach (AnimatorEnabler ae in animators)
		{
			ae.apply();
		}
	}
	
}
