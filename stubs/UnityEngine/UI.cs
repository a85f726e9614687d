// Stand-in for UnityEngine.UI (Image, Button, Slider, LayoutElement) and UnityEngine.Events, plain.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        [NonSerialized]
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [NonSerialized]
        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => _onClick;
            set => _onClick = value;
        }

        public bool interactable { get; set; } = true;
    }

    public class Slider : MonoBehaviour
    {
        private float _value;

        public float value
        {
            get => _value;
            // This stub clamps to 0..1 only, as it has no minValue or maxValue, and fires no
            // onValueChanged, unlike Unity's Slider.
            set => _value = Mathf.Clamp01(value);
        }
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredWidth { get; set; } = -1;
        public float preferredHeight { get; set; } = -1;
    }
}
