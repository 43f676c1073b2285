// Stand-in for Unity UI (UnityEngine.UI): the widgets keep their values; Button.onClick is
// pressed through Engine.Click, ScrollRect reports position changes. Nothing is drawn. Not Unity.
using UnityEngine.Events;

namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color = Color.white;
    }

    public class Text : Graphic {
        public string text = string.Empty;
    }

    public class Image : Graphic {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour {
        public bool interactable = true;
    }

    public class Button : Selectable {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : Behaviour {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector2 position;

        /// <summary>A new value invokes onValueChanged.</summary>
        public Vector2 normalizedPosition {
            get { return position; }
            set {
                if (value == position) return;
                position = value;
                onValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition {
            get { return position.x; }
            set { normalizedPosition = new Vector2(value, position.y); }
        }
    }
}
