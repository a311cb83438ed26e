// Plain stand-in of Spine's Unity runtime (Spine.Unity): the skeleton data asset, the renderer components
// (SkeletonAnimation played by its AnimationState, SkeletonAnimator driven by an Animator) and the SpineAnimation
// inspector attribute. Written from the game's callers; they keep their skeleton and times and draw nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        // what a real asset reads from its exported skeleton file: the host gives it here
        public SkeletonData skeletonData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null && !quiet) Debug.LogError("Missing SkeletonData asset.", this);
            return skeletonData;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Skeleton skeleton;
        public bool valid;

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            valid = false;
            SkeletonData data = skeletonDataAsset == null ? null : skeletonDataAsset.GetSkeletonData(false);
            if (data == null) return;
            skeleton = new Skeleton(data);
            valid = true;
        }
        // a fresh skeleton for each component, a clone's too
        public virtual void Awake() => Initialize(true);
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        Spine.AnimationState state;
        public float timeScale = 1f;

        public Spine.AnimationState AnimationState { get { Initialize(false); return state; } }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            state = valid ? new Spine.AnimationState(skeleton.Data) : null;
        }
        void Update()
        {
            if (valid) state.Update(Time.deltaTime * timeScale);
        }
    }

    public class SkeletonAnimator : SkeletonRenderer { }

    public class SpineAnimation : PropertyAttribute
    {
        public string dataField;
    }
}
