/*
 * Prop module that swaps to the neighbouring scene in an ordered scenes list. When the module
 * ends, getNextScene finds which loaded scene appears in the list and picks the one before or
 * after it, as action says. endProcess hands that name to SceneSwapper. solveNext continues the
 * prop chain only when a name was found, so a failed lookup stops the chain here.
 */
using UnityEngine;
/// <summary>
/// Used for menu scene, loads a scene :
/// It will grab and open next scene.
/// </summary>
// ----------------------------------------------------------------------
public class PropSceneMenu : PropModule
// ----------------------------------------------------------------------
{
    // ----------------------------------------------------------------------
    public enum LevelSwapDirection
    {
        Previous,
        Next,
    }
    // ----------------------------------------------------------------------
    public LevelSwapDirection action = LevelSwapDirection.Previous;
    [SceneNamePicker] public string[] scenes;
    public string currentScene;
    public bool additive = false;
    // ----------------------------------------------------------------------
    private string sceneName = string.Empty;
    // ----------------------------------------------------------------------
    protected override void updateModule()
    // ----------------------------------------------------------------------
    {
        base.updateModule();
        // Mirrors the name of the first entry in SceneFetcher.scenes. getNextScene searches all
        // entries instead and does not read this field.
        currentScene = SceneFetcher.scenes[0].scene.name;
    }
    // ----------------------------------------------------------------------
    public override string getSummary()
    // ----------------------------------------------------------------------
    {
        return "load une scene";
    }
    // ----------------------------------------------------------------------
    protected override void endProcess()
    // ----------------------------------------------------------------------
    {
        base.endProcess();
        sceneName = this.getNextScene();
        // The result is empty when no loaded scene is in the list or when the list ends in the
        // chosen direction; the swap is then skipped with a warning.
        if (string.IsNullOrEmpty(this.sceneName))
        {
            Debug.LogWarning("PropSceneMenu | can't swap scene, sceneName is empty or null",gameObject);
            return;
        }
        SceneSwapper.swapSceneTimeline(this.sceneName);
    }
    // ----------------------------------------------------------------------
    private string getNextScene()
    // ----------------------------------------------------------------------
    {
        string current = string.Empty;
        // The first loaded scene, in SceneFetcher order, whose name is in the list counts as
        // current. Other loaded scenes are ignored.
        for (int j = 0; j < SceneFetcher.scenes.Count; j++)
        {
            if (this.scenes.contains(SceneFetcher.scenes[j].scene.name))
            {
                current = SceneFetcher.scenes[j].scene.name;
                break;
            }
        }

        if (current == string.Empty)
        {
            Debug.LogWarning("PropSceneMenu | getNextScene() | current is empty, current opened scene might not be a gameplay scene");
            return string.Empty;
        }

        for (int i = 0; i < scenes.Length; i++)
        {
            if (current == scenes[i])
            {
                // The list does not wrap around. With scenes A, B, C, choosing Next from C or
                // Previous from A returns empty, so no swap happens and solveNext does not
                // continue.
                if(this.action == LevelSwapDirection.Next && i < (scenes.Length-1))
                {
                    return scenes[i + 1];
                }
                else if(this.action == LevelSwapDirection.Previous && i > 0)
                {
                    return scenes[i - 1];
                }
            }
        }
        return string.Empty;
    }
    // ----------------------------------------------------------------------
    protected override void solveNext()
    // ----------------------------------------------------------------------
    {
        // sceneName is set in endProcess, so this check depends on endProcess running first. An
        // empty name keeps the chain from moving on.
        if (!string.IsNullOrEmpty(this.sceneName))
        {
            base.solveNext();
        }
    }

}
