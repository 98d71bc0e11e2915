// Stand-in for UnityEngine.UI and UnityEngine.Events: Text, Image, Button, ScrollRect and the events
// they raise. Nothing is drawn; the state is kept so the host can show it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) => listeners.Add(call);
        public void Invoke() { foreach (Action call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) => listeners.Add(call);
        public void Invoke(T arg) { foreach (Action<T> call in listeners.ToArray()) call(arg); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : Behaviour
    {
        float position;

        public RectTransform content;
        public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();

        /// <summary>0 shows the content's left end, 1 its right end; a change raises onValueChanged.</summary>
        public float horizontalNormalizedPosition
        {
            get => position;
            set
            {
                float view = ((RectTransform)transform).sizeDelta.x;
                if (content != null)
                    content.anchoredPosition = new Vector2(-view / 2 - value * Math.Max(0, content.sizeDelta.x - view), content.anchoredPosition.y);
                if (value == position) return;
                position = value;
                onValueChanged.Invoke(new Vector2(value, 0));
            }
        }
    }
}
