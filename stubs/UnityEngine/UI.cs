// Plain stand-in of Unity UI (UnityEngine.UI): Image keeps its colour, Button its click event; they draw nothing.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Color color { get; set; } = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}
