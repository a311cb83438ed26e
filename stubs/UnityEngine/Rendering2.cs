// Plain stand-in of Unity (UnityEngine, UnityEngine.UI): sprite masks, sorting layers, line renderers and UI graphics as data holders that draw nothing.
namespace UnityEngine
{
    public class SpriteMask : Renderer
    {
    }

    // the project's sorting layers (only "Default" is known here)
    public struct SortingLayer
    {
        public string name { get; private set; }
        public int id { get; private set; }
        public static SortingLayer[] layers { get; } = { new SortingLayer { name = "Default", id = 0 } };
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }
    public class MaskableGraphic : Graphic { }
    public class Text : MaskableGraphic { public string text = string.Empty; }
}

