// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// texts, images, buttons, sliders and toggles that keep their state and call their listeners;
// nothing is drawn. UnityEngine.SceneManagement holds the load mode.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Runtime listeners only: they are not serialized, so a copy starts without them.
    /// </summary>
    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void Invoke() { foreach (var l in _listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (var l in _listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public class PointerEventData
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text = string.Empty;
        public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite pressedSprite;
        public Sprite disabledSprite;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private SpriteState m_SpriteState;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }

        /// <summary>
        /// The target graphic: the Image on the same object.
        /// </summary>
        public Image image { get { return GetComponent<Image>(); } }
        public bool IsInteractable() { return m_Interactable && isActiveAndEnabled; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        private readonly ButtonClickedEvent _onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return _onClick; } }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        private readonly SliderEvent _onValueChanged = new SliderEvent();
        [SerializeField]
        private float m_Value;
        public float minValue = 0f;
        public float maxValue = 1f;
        public SliderEvent onValueChanged { get { return _onValueChanged; } }

        /// <summary>
        /// Clamped to the range; a change calls the listeners.
        /// </summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                _onValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        private readonly ToggleEvent _onValueChanged = new ToggleEvent();
        [SerializeField]
        private bool m_IsOn = true;
        public ToggleEvent onValueChanged { get { return _onValueChanged; } }
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (value == m_IsOn) return;
                m_IsOn = value;
                _onValueChanged.Invoke(value);
            }
        }
    }
}
