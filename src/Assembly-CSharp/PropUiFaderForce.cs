/*
 * Snaps the full-screen fader to its faded-in or faded-out state by playing "fadedin" or
 * "fadedout". It tints the Image with fadingColor while keeping the current alpha, and completes
 * once that state reaches its end.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropUiFaderForce : PropModule
{
	public bool forceFadedIn;
	public Color fadingColor = Color.black;
	protected Animator canvas_animator;
	protected Image img;
    private int animLaunchFrames;
	public override string getSummary()
	{
		return "pour avoir un fade sur tt l'écran instant";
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
		
		canvas_animator.Play(forceFadedIn?"fadedin":"fadedout");
        // Check waits ten calls before reading normalizedTime, so the value reflects the newly
        // played state rather than the prior one.
        this.animLaunchFrames = 10;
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
	}
}
