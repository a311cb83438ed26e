/*
 * Lets a designer attach a multi-line text note to an animator state.
 */
using UnityEngine;

public class AnimatorComment : StateMachineBehaviour
{
	[TextArea(2,10)]
	public string comment;
}
