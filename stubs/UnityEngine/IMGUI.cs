// Plain stand-in of Unity (UnityEngine): IMGUI and GL as data holders that draw nothing.
// GUI.Button answers true when the host part's click lands inside its rect during that frame's OnGUI; GUILayout lays nothing and keeps values.
using System;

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
        public GUIStyle box = new GUIStyle();
    }

    public sealed class GUILayoutOption { internal GUILayoutOption() { } }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static bool Button(Rect position, string text) => Host.click is Vector2 p && position.Contains(p);
        public static bool Button(Rect position, string text, GUIStyle style) => Button(position, text);
    }

    public static class GUILayout
    {
        public delegate void WindowFunction(int id);
        static readonly GUILayoutOption option = new GUILayoutOption();
        public static GUILayoutOption Width(float w) => option;
        public static GUILayoutOption Height(float h) => option;
        public static GUILayoutOption MinWidth(float w) => option;
        public static GUILayoutOption ExpandWidth(bool expand) => option;
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void Space(float pixels) { }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) => selected;
        public static Rect Window(int id, Rect screenRect, WindowFunction func, string text, params GUILayoutOption[] options) { func(id); return screenRect; }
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
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
    }
}
