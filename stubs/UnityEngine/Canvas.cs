// Plain stand-in of Unity (UnityEngine): Canvas, a UI root that draws nothing; it keeps whether it is enabled and its camera.
namespace UnityEngine
{
    public class Canvas : Behaviour { public Camera worldCamera; }
}
