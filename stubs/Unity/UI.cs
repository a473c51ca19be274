// Stand-in for UnityEngine.UI and UnityEngine.Events: UI components as plain data (nothing is drawn), buttons with click events.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() => listeners.Clear();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);

        /// <summary>Calls every listener in the order added (a test "clicks" a button this way).</summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

// Imported by the code but never used; a namespace needs a type to exist in the assembly.
namespace UnityEngine.EventSystems
{
    internal static class Unused { }
}

namespace UnityEngine.Android
{
    internal static class Unused { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : MonoBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        /// <summary>Sizes the RectTransform to the sprite, as Unity does.</summary>
        public void SetNativeSize()
        {
            if (sprite == null) return;
            ((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // Not copied by Instantiate: listeners added at run time stay with their own button.
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Slider : Selectable
    {
        float value_;

        /// <summary>Kept within the default range 0..1.</summary>
        public float value
        {
            get => value_;
            set => value_ = Math.Clamp(value, 0f, 1f);
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition;
    }
}
