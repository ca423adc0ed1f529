/*
 * Stand-in for Unity's UI, EventSystems, Events and Networking namespaces: the UI components keep
 * their values; the pointer interfaces are what the input panel implements.
 */
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.black;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public Image image;
    }

    public class Slider : Behaviour
    {
        float current;
        public float maxValue = 1f;

        /// <summary>
        /// The lower bound is fixed at 0 in this stub, while Unity clamps to minValue.
        /// </summary>
        public float value { get { return current; } set { current = Mathf.Clamp(value, 0f, maxValue); } }
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public int pointerId;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}
