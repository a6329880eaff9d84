// Stand-in for Unity's UI components (UnityEngine.UI): Button, Image, Text and ScrollRect.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Only onClick; Unity's Button also has interactable and click handling.
    /// </summary>
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : MonoBehaviour
    {
        public bool horizontal { get; set; } = true;
    }
}
