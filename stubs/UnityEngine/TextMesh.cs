// Plain stand-in of Unity (UnityEngine): the TextMesh as a data holder of its text and look, and Font; they draw nothing.
// Its MeshRenderer's bounds grow with the text: a plain measure of its lines (characterSize * fontSize / 10 a line, half that a letter).
namespace UnityEngine
{
    public class Font : Object { }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public int fontSize { get; set; }
        public float characterSize { get; } = 1f;
        public TextAnchor anchor { get; set; }
        public Color color { get; set; } = Color.white;
        public bool richText { get; set; } = true;
        public Font font { get; set; }

        // the text's box in world space, placed around the transform by its anchor
        internal Bounds bounds()
        {
            string[] lines = (text ?? string.Empty).Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
            float lineHeight = characterSize * (fontSize > 0 ? fontSize : 13) / 10f;
            Vector3 scale = transform.lossyScale;
            Vector2 size = new Vector2(longest * lineHeight * 0.5f * Mathf.Abs(scale.x), (text ?? string.Empty).Length == 0 ? 0f : lines.Length * lineHeight * Mathf.Abs(scale.y));
            int column = (int)anchor % 3, row = (int)anchor / 3;
            Vector3 center = transform.position + new Vector3((1 - column) * size.x / 2f, (row - 1) * size.y / 2f, 0f);
            return new Bounds(center, new Vector3(size.x, size.y, 0f));
        }
    }
}
