// Plain stand-in of Unity (UnityEngine): IMGUI and GL as data holders that draw nothing.
// GUI.Button answers true when the host part's click lands inside its rect during that frame's OnGUI; the texts drawn in a frame are kept.
// GUILayout lays its controls in rows of 20 pixels from the top left of the screen (or of its window, under a title row), each as wide as
// its Width or MinWidth option, its text (10 pixels a letter) with ExpandWidth(false), or else the rest of the row;
// a click in a control answers as a tap would (button true, toggle flipped, slider at that point).
// GL keeps the vertices given to it since the frame's rendering began.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class GUIStyleState { public Color textColor = Color.black; public Texture2D background; }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public bool richText;
        public bool wordWrap;
        public TextAnchor alignment;
        public FontStyle fontStyle;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            fontSize = other.fontSize; richText = other.richText; wordWrap = other.wordWrap; alignment = other.alignment; fontStyle = other.fontStyle;
        }
    }

    public class GUISkin : Object
    {
        public GUIStyle button = new GUIStyle();
        public GUIStyle label = new GUIStyle();
    }

    public sealed class GUILayoutOption { internal float width, height; internal bool fit; internal GUILayoutOption() { } }

    public static class GUI
    {
        /// <summary>
        /// skin is read-only here, but Unity lets a script assign GUI.skin.
        /// </summary>
        public static GUISkin skin { get; } = new GUISkin();
        internal static readonly List<string> drawn = new List<string>();
        public static void Label(Rect position, string text) => drawn.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => drawn.Add(text);
        public static bool Button(Rect position, string text) { drawn.Add(text); return clicked(position); }
        internal static bool clicked(Rect position) => Host.click is Vector2 p && position.Contains(p);
        public static bool Button(Rect position, string text, GUIStyle style) => Button(position, text);
    }

    public static class GUILayout
    {
        public delegate void WindowFunction(int id);
        const float line = 20f;
        static Rect area;
        static float x, y, rowStart;
        static bool horizontal;
        internal static void beginArea(Rect r) { area = r; x = r.x; y = r.y; horizontal = false; }
        /// <summary>
        /// Styles and the options given to BeginHorizontal never affect a control's size here,
        /// whereas Unity's layout measures content with the style.
        /// </summary>
        static Rect next(GUILayoutOption[] options, float height = line, string text = "")
        {
            float w = area.xMax - x, h = height;
            foreach (GUILayoutOption o in options) { if (o.width > 0f) w = o.width; if (o.height > 0f) h = o.height; if (o.fit) w = text.Length * 10f; }
            Rect r = new Rect(x, y, w, h);
            if (horizontal) x += w; else y += h;
            return r;
        }
        public static GUILayoutOption Width(float w) => new GUILayoutOption { width = w };
        public static GUILayoutOption Height(float h) => new GUILayoutOption { height = h };
        public static GUILayoutOption MinWidth(float w) => new GUILayoutOption { width = w };
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption { fit = !expand };
        public static void BeginHorizontal(params GUILayoutOption[] options) { horizontal = true; rowStart = x; }
        public static void EndHorizontal() { horizontal = false; x = rowStart; y += line; }
        public static void Space(float pixels) { if (horizontal) x += pixels; else y += pixels; }
        public static void Label(string text, params GUILayoutOption[] options) { next(options); GUI.drawn.Add(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => Label(text, options);
        public static void Box(string text, params GUILayoutOption[] options) => Label(text, options);
        public static bool Button(string text, params GUILayoutOption[] options) { GUI.drawn.Add(text); return GUI.clicked(next(options, line, text)); }
        /// <summary>
        /// Toggle adds no text to GUI.drawn, though Unity draws the toggle's label.
        /// </summary>
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => GUI.clicked(next(options)) ? !value : value;
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            Rect r = next(options);
            return GUI.clicked(r) ? Mathf.Lerp(leftValue, rightValue, (((Vector2)Host.click).x - r.x) / r.width) : value;
        }
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            Rect r = next(options, line * Mathf.Ceil(texts.Length / (float)xCount));
            if (!GUI.clicked(r)) return selected;
            Vector2 p = (Vector2)Host.click;
            int i = Mathf.FloorToInt((p.y - r.y) / line) * xCount + Mathf.FloorToInt((p.x - r.x) / (r.width / xCount));
            return i < texts.Length ? i : selected;
        }
        /// <summary>
        /// The window function runs at once inside this call and the rect is returned unchanged,
        /// while Unity may move or resize the rect it returns.
        /// </summary>
        public static Rect Window(int id, Rect screenRect, WindowFunction func, string text, params GUILayoutOption[] options)
        {
            Rect outer = area; float ox = x, oy = y; bool oh = horizontal;
            GUI.drawn.Add(text);
            beginArea(new Rect(screenRect.x, screenRect.y + line, screenRect.width, screenRect.height - line));
            func(id);
            area = outer; x = ox; y = oy; horizontal = oh;
            return screenRect;
        }
    }

    public static class GL
    {
        public const int LINES = 1, TRIANGLES = 4;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void MultMatrix(Matrix4x4 m) { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        internal static readonly List<Vector3> vertices = new List<Vector3>();
        public static void Vertex(Vector3 v) => vertices.Add(v);
    }
}
