// Plain stand-in of Unity (UnityEngine): Camera with an orthographic projection (perspective answers as if orthographic); it draws nothing.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera") && c.enabled);
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
        public static Action<Camera> onPreRender, onPreCull, onPostRender;

        public bool orthographic = true;
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;

        public int pixelWidth => targetTexture != null ? targetTexture.width : Mathf.RoundToInt(Screen.width * rect.width);
        public int pixelHeight => targetTexture != null ? targetTexture.height : Mathf.RoundToInt(Screen.height * rect.height);
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight);
        /// <summary>
        /// aspect has no setter here, unlike Unity's Camera.aspect, which a script can assign.
        /// </summary>
        public float aspect { get => (float)pixelWidth / Mathf.Max(1, pixelHeight); }

        Vector2 halfSize => new Vector2(orthographicSize * aspect, orthographicSize);

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 local = new Vector3((v.x - 0.5f) * 2f * halfSize.x, (v.y - 0.5f) * 2f * halfSize.y, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3(local.x / (2f * halfSize.x) + 0.5f, local.y / (2f * halfSize.y) + 0.5f, local.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3((s.x - pixelRect.x) / pixelWidth, (s.y - pixelRect.y) / pixelHeight, s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth + pixelRect.x, v.y * pixelHeight + pixelRect.y, v.z);
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
        /// <summary>
        /// Render raises onPreRender and then onPostRender but never onPreCull, which Unity raises
        /// before those two; nothing here ever invokes onPreCull.
        /// </summary>
        public void Render() { onPreRender?.Invoke(this); onPostRender?.Invoke(this); }
    }
}
