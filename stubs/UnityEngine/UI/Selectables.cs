// Stand-in for Unity's UI controls (Button, Toggle, InputField, Slider, Scrollbar, ScrollRect): state and events.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
        public Sprite disabledSprite;
    }

    public class Selectable : UIBehaviour
    {
        internal static Selectable selected;

        public bool interactable = true;
        public Graphic targetGraphic;
        public SpriteState spriteState;
        public ColorBlock colors = new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
            pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f),
            disabledColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 0.5019608f),
        };

        public void Select()
        {
            selected = this;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField]
        private bool m_IsOn;
        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                if (group != null && isActiveAndEnabled && (m_IsOn || (!group.allowSwitchOff && !group.AnyTogglesOn())))
                {
                    m_IsOn = true;
                    group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
            {
                isOn = !isOn;
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        private Toggle[] Toggles()
        {
            return System.Array.FindAll(FindObjectsOfType<Toggle>(), t => t.group == this && t.isActiveAndEnabled);
        }

        internal bool AnyTogglesOn()
        {
            return System.Array.Exists(Toggles(), t => t.isOn);
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in Toggles())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField]
        private string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value)
                {
                    return;
                }
                m_Text = value;
                onValueChanged.Invoke(m_Text);
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public float minValue;
        public float maxValue = 1f;
        [SerializeField]
        private float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get => m_Value;
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == clamped)
                {
                    return;
                }
                m_Value = clamped;
                onValueChanged.Invoke(m_Value);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        /// <summary>
        /// A plain field here, while Unity's value property clamps to 0–1 and raises
        /// onValueChanged, which this stub lacks.
        /// </summary>
        public float value;
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        private Vector2 m_Position;

        public float horizontalNormalizedPosition { get => m_Position.x; set => normalizedPosition = new Vector2(value, m_Position.y); }
        public float verticalNormalizedPosition { get => m_Position.y; set => normalizedPosition = new Vector2(m_Position.x, value); }

        /// <summary>
        /// Setting this never moves the content here, while Unity's setter shifts the content to
        /// match the new position.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get => m_Position;
            set
            {
                m_Position = new Vector2(Mathf.Clamp(value.x, 0, 1), Mathf.Clamp(value.y, 0, 1));
                onValueChanged.Invoke(m_Position);
            }
        }
    }
}
