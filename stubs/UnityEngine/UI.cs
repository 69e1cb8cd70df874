// Stand-in for Unity's UI (UnityEngine.UI): texts, images, buttons, toggles, the dropdown and the
// scroll view keep their state; their events fire as in the engine when the host presses them or a
// script sets a new value. The scroll view moves its content by inertia each frame.
using System.Linq;
using UnityEngine.Events;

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

    public class Image : Graphic { }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A player's tap: it reaches only an active, enabled, interactable button.</summary>
        public bool Press()
        {
            if (!isActiveAndEnabled || !interactable) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class ToggleGroup : Behaviour { }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        private bool on;

        /// <summary>A new value fires onValueChanged; turning one on turns the others of its group off.</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (value && group != null)
                    foreach (Toggle other in EngineHost.ActiveComponents().OfType<Toggle>().Where(t => t != this && t.group == group && t.on))
                        other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }

        public bool Press()
        {
            if (!isActiveAndEnabled || !interactable || (on && group != null)) return false;
            isOn = !isOn;
            return true;
        }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        private int current;

        public int value
        {
            get { return current; }
            set
            {
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public RectTransform content, viewport;
        public Vector2 velocity;
        public float decelerationRate = 0.135f;
        private Vector3 lastPosition;
        public void StopMovement() { velocity = Vector2.zero; }

        /// <summary>Each frame: inertia moves the content, and a move since the last frame, the host's drag too, sends the normalized position.</summary>
        internal void Scroll(float deltaTime)
        {
            velocity *= (float)System.Math.Pow(decelerationRate, deltaTime);
            if (velocity.magnitude < 1f) velocity = Vector2.zero;
            content.localPosition += (Vector3)(velocity * deltaTime);
            if (content.localPosition == lastPosition) return;
            lastPosition = content.localPosition;
            onValueChanged.Invoke(new Vector2(0f, Mathf.Clamp01(1f - lastPosition.y / (content.sizeDelta.y - viewport.sizeDelta.y))));
        }
    }
}
