/*
 * After engine setup completes, collects the AnimationSprites on this object and its children.
 * setSheet then switches every sprite whose name matches to the named animation sheet.
 */
using UnityEngine;

public class AnimationHelper : EngineObject
{
    public float state = 0;

    public AnimationSprite[] sprites;

    public override void engineSetupComplete()
    {
        base.engineSetupComplete();
        
        sprites = gameObject.GetComponentsInChildren<AnimationSprite>();

    }

    [System.Serializable]
    public class AnimationTest
    {
        public string lol;
    }

    public void setSheet(AnimationTest info)
    {
        if(sprites == null)
        {
            return;
        }
        string lol = info.lol;

        if(lol.IndexOf("/") < 0)
        {
            Debug.LogWarning("<color=red><AnimHelper> setSheet param " + lol + " has no / in name</color>");
            return;
        }

        // Example: "hero/run" swaps to "run" on sprites whose lowercased names contain "hero".
        // Only the text before the first slash and the text after it are used, and the target must
        // be lowercase to match.
        string[] split = lol.Split(new char[] { '/' });
        string target = split[0];
        string sheet = split[1];


        for(int i=0; i < sprites.Length; i++)
        {
            if (sprites[i].name.ToLower().Contains(target))
            {
                sprites[i].swapAnimation(sheet);
            }
        }
    }
}
