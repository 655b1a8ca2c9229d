// Stand-in for Unity's UI and events (Button, Image, Text, UnityEvent): state only, no rendering;
// a click is Button.onClick.Invoke().
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        // Listeners added at run time are not copied with the object, as in Unity.
        [NonSerialized] private ButtonClickedEvent clicked;

        public ButtonClickedEvent onClick { get { return clicked ?? (clicked = new ButtonClickedEvent()); } }
    }

    public class Image : MonoBehaviour
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public Type type { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public class Text : MonoBehaviour
    {
        public virtual string text { get; set; } = "";
    }
}
