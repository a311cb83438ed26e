// Plain stand-in of Unity (UnityEngine): Canvas, a UI root that draws nothing; it keeps whether it is enabled.
namespace UnityEngine
{
    public class Canvas : Behaviour { }
}
