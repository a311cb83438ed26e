/*
 * Plays a full-screen fade on the Animator under the canvas_fader object. It tints that Animator's
 * Image with fadingColor while keeping the current alpha, and completes when the fade state
 * finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropUiFader : PropModule
{
	public bool fadeIn;
	public Color fadingColor = Color.black;
	public float speed = 1f;
	protected Animator canvas_animator;
	protected Image img;
    private int animLaunchFrames;
	public override string getSummary()
	{
		return "pour avoir un fade sur tt l'écran";
	}

	public override void engineSetupComplete()
	{
		base.engineSetupComplete();
		canvas_animator = GameObject.Find ("canvas_fader").GetComponentInChildren<Animator>();
		if (canvas_animator==null) Debug.LogError("missing animator to fade");

		img = canvas_animator.GetComponent<Image>();
	}
	
	protected override void launch()
	{
		base.launch();
		Color col = fadingColor;
		col.a=img.color.a;
		img.color = col;
		
		canvas_animator.Play(fadeIn?"fadein":"fadeout");
        // Check ignores its first ten calls so the Animator has switched to the new state before
        // normalizedTime is read. Otherwise the previous, already finished state could end the
        // module at once.
        this.animLaunchFrames = 10;
		canvas_animator.SetFloat("speed",speed);
	}
	
	protected override bool check()
	{
        if (animLaunchFrames > 0)
        {
            animLaunchFrames--;
            return false;
        }
		return canvas_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;
	}

	protected void outputDebug()
	{
		canvas_animator.StopPlayback();
		AnimatorStateInfo stateInfo = canvas_animator.GetCurrentAnimatorStateInfo (0);
		UnityEngine.Debug.Log (name+" | "+stateInfo.normalizedTime);
	}
}
