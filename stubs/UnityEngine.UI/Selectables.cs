// Stand-in for Unity's UnityEngine.UI controls (Selectable, Button, InputField, Slider): not Unity's code; written from the callers.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get => (targetGraphic != null ? targetGraphic : GetComponent<Graphic>()) as Image; set => targetGraphic = value; }

        /// <summary>False when this control or an enclosing CanvasGroup blocks interaction.</summary>
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable) return false;
            }
            return true;
        }
    }

    /// <summary>A press is <c>onClick.Invoke()</c>, as the pointer does in Unity.</summary>
    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public Graphic placeholder;
        private string _text = "";

        public string text { get => _text; set => _text = value ?? ""; }
    }

    public class Slider : Selectable
    {
        public float maxValue = 1f;
        private float _value;

        /// <summary>Clamped to [0, maxValue].</summary>
        public float value { get => _value; set => _value = Mathf.Clamp(value, 0f, maxValue); }
    }
}
