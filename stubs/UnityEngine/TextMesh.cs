// Plain stand-in of Unity (UnityEngine): the TextMesh as a data holder of its text and look; it draws nothing.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public int fontSize { get; set; }
        public TextAnchor anchor { get; set; }
        public Color color { get; set; } = Color.white;
        public bool richText { get; set; } = true;
    }
}
