/*
 * Builds a grid of copies of a Spine-driven Animator, one per animation clip, each with a TextMesh
 * label, and plays them all by hand. Awake creates one grid per skin after the first, or a single
 * grid, each under its own root object. CreateDisplay clones the animator object for each clip not
 * listed in ignoredAnims and places it using ecart. Update scrubs every copy with PlayInFixedTime
 * from its own timer, wrapping at the clip length, and tints its label from labelColorOverTime.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DisplayAnims : MonoBehaviour
{
    public bool active = true;
    /// <summary>
    /// x is the column spacing, y is the row spacing, and z is how many kept clips fit before a
    /// wrap.
    /// </summary>
    public Vector3 ecart = new Vector3(1, 2, 20);
    public Animator animator;
    /// <summary>
    /// x is the label's transform scale and y is its font size, truncated to int.
    /// </summary>
    public Vector2 textScaleFont = new Vector2(.1f, 20);
    /// <summary>
    /// Vertical label offset: x for even-numbered kept clips and y for odd ones.
    /// </summary>
    public Vector2 textDecalage = new Vector2(-0.1f, 2);
    public string[] ignoredAnims;

    /// <summary>
    /// Shared across CreateDisplay calls, so each skin's grid continues below the previous one.
    /// </summary>
    private int row = 0;
    public bool separateTypes;
    public bool allSkins = true;

    public Gradient labelColorOverTime;
    float progression;


    List<animDisplay> anims = new List<animDisplay>(); // list to keep all animations

    private void Awake()
    {
        if (!active)
        {
            // The whole object is switched off and no copies are built.
            gameObject.SetActive(false);
            return;
        }

        var skins = animator.GetComponent<SkeletonAnimator>().skeletonDataAsset.GetSkeletonData(true).Skins;
        var ignoredNb = ignoredAnims.Length;

        if (allSkins)
        {
            // Starts at 1, so the first skin in the list gets no grid.
            for (int j = 1; j < skins.Count; j++)
            {
                CreateDisplay(skins.Items[j].name, j);
                row++;
            }
        }
        else
        {
            CreateDisplay();
        }
    }



    public void CreateDisplay(string skinName = "skin", int ind = 0)
    {
        GameObject root = new GameObject(skinName);
        root.transform.SetParent(transform);
        var ignoredNb = 0;
        // Initial value for comparing the first letters of clip names.
        var lastTypeAnim = '1';
        float position = 0;

        for (int i = 0; i < animator.runtimeAnimatorController.animationClips.Length; i++)
        {
            // fetch current animation
            AnimationClip AC = animator.runtimeAnimatorController.animationClips[i];

            var animname = AC.name.ToString();
            bool ignore = false;
            for (int m = 0; m < ignoredAnims.Length; m++)
            {
                if (ignoredAnims[m] == animname)
                {
                    ignore = true;
                    break;
                }
            }

            if (ignore)
            {
                ignoredNb++;
                continue;
            }
            else
            {
                // Index among kept clips only; ignored clips leave no gap.
                var i2 = i - ignoredNb;
                if (separateTypes && i2 != 0)
                {
                    // With separateTypes, a clip whose first letter differs from the previous kept
                    // one starts a new row, e.g. "idle" after "attack".
                    if (animname[0] != lastTypeAnim)
                    {
                        row++;
                        position = 0;
                    }
                }

                lastTypeAnim = animname[0];

                // Wraps every ecart.z kept clips, e.g. with z = 20 clip 20 starts a new row at
                // column 2, not 0; this can add to a row already started by the type check.
                if (i2 != 0 && i2 % ecart.z == 0)
                {
                    row++;
                    position = 2f;
                }

                Vector3 pos = new Vector3(ecart.x * position, ecart.y * row, 0);
                position += 1;


                GameObject model = Instantiate(animator.gameObject, transform.position + pos, Quaternion.identity);
                var anim = model.GetComponent<Animator>();
                model.transform.SetParent(root.transform);
                model.name = "anim : " + animname;



                GameObject textBase = new GameObject(animname);
                textBase.transform.localScale = Vector3.one * textScaleFont.x;
                TextMesh text = textBase.AddComponent<TextMesh>();
                text.text = animname;
                text.fontSize = (int)textScaleFont.y;
                text.anchor = TextAnchor.MiddleCenter;
                // Even and odd kept clips get different offsets, staggering neighbouring labels.
                textBase.transform.position = model.transform.position + Vector3.up * (i2 % 2 == 0 ? textDecalage.x : textDecalage.y);
                textBase.transform.SetParent(model.transform);

                text.richText = true;


                anims.Add(new animDisplay(anim, animname, text));

                // Only skin grids change the clone's skin; the default grid keeps the original
                // skin.
                if (skinName != "skin") model.GetComponent<SkeletonAnimator>().skeleton.SetSkin(skinName);
            }
        }
    }

    private void Update()
    {
        for (int i = 0; i < anims.Count; i++)
        {
            anims[i].animator.PlayInFixedTime(anims[i].animName, 0, anims[i].timer);
            // Advances with GameTime.deltaTime and wraps at the current state's length, e.g. 1.2 +
            // 0.05 in a 1.2 s clip becomes 0.05.
            anims[i].timer = Mathf.Repeat(anims[i].timer + GameTime.deltaTime, anims[i].animator.GetCurrentAnimatorStateInfo(0).length);
            // Timer as a fraction of the clip length, from 0 to 1, used to pick the label color.
            progression = Mathf.InverseLerp(0f, anims[i].animator.GetCurrentAnimatorStateInfo(0).length, anims[i].timer);
            anims[i].text.color = labelColorOverTime.Evaluate(progression);
        }
    }

    /// <summary>
    /// Coroutine form of the same per-copy loop, keeping its own time instead of an animDisplay
    /// timer.
    /// </summary>
    public IEnumerator playAnimLoop(Animator animator, string animName, TextMesh text)
    {
        float time = 0;
        while (true)
        {
            animator.PlayInFixedTime(animName, 0, time);
            float newTime = Mathf.Repeat(time + GameTime.deltaTime, animator.GetCurrentAnimatorStateInfo(0).length);

            float progression = Mathf.InverseLerp(0f, animator.GetCurrentAnimatorStateInfo(0).length, newTime);
            text.color = labelColorOverTime.Evaluate(progression);
            time = newTime;
            yield return null;
        }
    }

    /// <summary>
    /// Per-copy state: the cloned animator, its clip name, its label, and a playback timer starting
    /// at 0.
    /// </summary>
    public class animDisplay
    {
        public Animator animator;
        public string animName;
        public TextMesh text;
        public float timer;
        public animDisplay(Animator _animator, string _animNam, TextMesh _text)
        {
            animator = _animator;
            animName = _animNam;
            text = _text;
            timer = 0;
        }
    }
}
