// Stand-in for the Unity UI, event and scene APIs (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems, UnityEngine.SceneManagement): values are kept, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>
    /// The value is kept within minValue..maxValue, as the engine does. It is a double here, since the
    /// garage assigns the save's double stats to it directly.
    /// </summary>
    public class Slider : Behaviour
    {
        double min, max = 1, current;
        public double minValue { get => min; set { min = value; current = System.Math.Clamp(current, min, max); } }
        public double maxValue { get => max; set { max = value; current = System.Math.Clamp(current, min, max); } }
        public double value { get => current; set => current = System.Math.Clamp(value, min, max); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads a scene that the host registered, at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => EngineLoop.RequestLoad(sceneBuildIndex);
    }
}
