/*
 * Shows a short-lived debug message in a child Text with an Image behind it, and separately draws
 * the public info string with IMGUI. Start registers onDebugToggle with KeyManager for KeyCode.H,
 * and each toggle flips showDebug. call sets the text and restarts a two-second timer, and Update
 * keeps the Text and Image enabled while that timer is above zero. callDebug looks up the scene's
 * instance on every call and forwards to call.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugInfoDisplay : MonoBehaviour
{
	private const float DEBUG_TXT_DURATION = 2f;

	private Image background;
	private Text txt;
	private float timer = 0;
	public bool showDebug = false;
	public string info = string.Empty;
	private void Start()
	{
		background = transform.GetComponentInChildren<Image>();
		txt = transform.GetComponentInChildren<Text>();
		showDebug = false;

		KeyManager.subscribeKey(KeyCode.H, "toggle visibility on debug black bar", onDebugToggle, false, true);
	}
	private void onDebugToggle(Key k)
	{
		showDebug = !showDebug;
	}
	/// <summary>
	/// Unless forceDisplay is true, messages are dropped while showDebug is off. The info parameter
	/// shadows the info field, so only the Text changes here and the field drawn by OnGUI keeps its
	/// value.
	/// </summary>
	public void call(string info, bool forceDisplay = false)
	{
		if (!forceDisplay && !showDebug)
		{
			return;
		}
		if (txt == null)
		{
			return;
		}
		txt.text = info;
		timer = DEBUG_TXT_DURATION;
	}
	// Update is called once per frame
	void Update()
	{
		if (timer > 0 && !txt.enabled) { txt.enabled = true; }
		else if (timer <= 0 && txt.enabled) { txt.enabled = false; }

		if (background.enabled != txt.enabled) { background.enabled = txt.enabled; }
		if (!txt.enabled) { return; }

		timer -= Time.deltaTime;
	}
	void OnGUI()
	{
		if (!showDebug)
		{
			return;
		}
		GUI.Label(new Rect(10, Screen.height - 400, Screen.width, 400), info);
	}
	// ~~~~~~~ STATIC ~~~~~
	public static void callDebug(string info, bool forceDisplay = false)
	{
		DebugInfoDisplay ctrlr = get();
		if (ctrlr != null)
		{
			ctrlr.call(info, forceDisplay);
		}
	}
	public static DebugInfoDisplay get()
	{
		return (DebugInfoDisplay)FindObjectOfType(typeof(DebugInfoDisplay));
	}
}
