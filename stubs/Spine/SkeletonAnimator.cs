// Plain stand-in of Spine's Unity runtime (Spine.Unity.SkeletonAnimator): a Spine skeleton driven by an Animator; here only
// the component that can be enabled and disabled, drawing nothing.
namespace Spine.Unity
{
    public class SkeletonAnimator : UnityEngine.MonoBehaviour { }
}
