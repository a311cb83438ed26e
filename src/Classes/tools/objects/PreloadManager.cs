/*
 * After engine setup, shows the loading UI and then loads the "splashscreens" scene.
 */
using UnityEngine.SceneManagement;

public class PreloadManager : EngineObject
{
	public override void engineSetupComplete()
	{
		base.engineSetupComplete();
		UiLoading.get().show();
		SceneManager.LoadScene("splashscreens");
	}
}
