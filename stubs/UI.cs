// Plain stand-in for the Unity engine's UI (Text, Image, Button, Dropdown, canvases) and event system: state the code sets and the host reads or clicks.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;

        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        public Graphic targetGraphic;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        int selected;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>Setting a new value raises onValueChanged, as choosing an option does.</summary>
        public int value
        {
            get => selected;
            set
            {
                // Unity's Dropdown also clamps a new value to the option range and refreshes the
                // shown caption; this stub stores any integer and only raises the event.
                if (selected == value) return;
                selected = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<OptionData> add) => options.AddRange(add);
        public void AddOptions(List<string> add) => options.AddRange(add.Select(s => new OptionData(s)));
    }

    public class CanvasScaler : Behaviour { }
    public class GraphicRaycaster : Behaviour { }
    public class ScrollRect : Behaviour { }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        /// <summary>
        /// Empty in this stub; Unity's EventSystem records the selection and sends deselect and
        /// select events.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { }

        void Awake() => current = this;
    }
}
