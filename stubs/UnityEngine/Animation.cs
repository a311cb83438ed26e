// Plain stand-in of Unity (UnityEngine): animation types used by the game's inspector attributes.
namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
}
