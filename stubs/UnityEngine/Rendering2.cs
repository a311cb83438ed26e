// Plain stand-in of Unity (UnityEngine, UnityEngine.UI): sprite masks, sorting layers, line renderers and UI graphics as data holders that draw nothing.
namespace UnityEngine
{
    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    // the project's sorting layers (only "Default" is known here)
    public struct SortingLayer
    {
        public string name { get; private set; }
        public int id { get; private set; }
        public static SortingLayer[] layers { get; } = { new SortingLayer { name = "Default", id = 0 } };
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public bool useWorldSpace { get; set; } = true;
        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, Mathf.Max(0, value));
        }
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public void SetPositions(Vector3[] points)
        {
            for (int i = 0; i < points.Length && i < positions.Length; i++) positions[i] = points[i];
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }
    public class MaskableGraphic : Graphic { }
}

