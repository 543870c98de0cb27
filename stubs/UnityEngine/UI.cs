// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and pointer events
// (UnityEngine.EventSystems). Nothing is drawn: the components hold their values; buttons and toggles answer a
// pointer click as Unity's do.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture2D texture;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        /// <summary>Interactable, and no CanvasGroup above it says otherwise.</summary>
        internal bool IsInteractable()
        {
            // Every CanvasGroup above counts, whereas Unity stops climbing at a group that ignores
            // parent groups.
            return isActiveAndEnabled && interactable && GetComponentsInParent<CanvasGroup>().All(g => g.interactable);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable()) onClick.Invoke();
        }
    }

    public class ToggleGroup : Behaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        ToggleGroup toggleGroup;
        bool on;

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null) toggleGroup.toggles.Remove(this);
                toggleGroup = value;
                if (value != null) value.toggles.Add(this);
            }
        }

        /// <summary>Within an active group, turning one on turns the others off, and the last one on stays on
        /// unless the group allows switching off.</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                bool grouped = toggleGroup != null && toggleGroup.isActiveAndEnabled && isActiveAndEnabled;
                if (grouped && !on && !toggleGroup.allowSwitchOff && !toggleGroup.toggles.Any(t => t.on)) on = true;
                if (grouped && on)
                {
                    foreach (Toggle other in toggleGroup.toggles.Where(t => t != this && t.on).ToList()) other.isOn = false;
                }
                onValueChanged.Invoke(on);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable()) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        float min, max = 1, current;

        public float minValue { get { return min; } set { min = value; this.value = current; } }
        public float maxValue { get { return max; } set { max = value; this.value = current; } }

        public float value
        {
            get { return current; }
            // Only clamps: no event is raised and the value is never rounded, whereas Unity's
            // Slider raises onValueChanged and can snap to whole numbers.
            set { current = Mathf.Clamp(value, min, max); }
        }
    }

    public class ScrollRect : Behaviour
    {
        /// <summary>
        /// A plain field: changing it moves no content, unlike Unity's ScrollRect.
        /// </summary>
        public float horizontalNormalizedPosition;
    }

    /// <summary>
    /// Holds values only and rescales no canvas, whereas Unity's CanvasScaler sets the canvas scale
    /// from them.
    /// </summary>
    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}
