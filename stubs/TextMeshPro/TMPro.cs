// Stand-in for TextMeshPro (TMPro: text, input field, dropdown, font asset): not TextMeshPro's code; written from the callers.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4 }

    public class TMP_FontAsset : ScriptableObject
    {
    }

    public abstract class TMP_Text : Graphic
    {
        public string text = "";
        public TMP_FontAsset font;
        public FontStyles fontStyle;
        public float fontSize = 36f;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public TMP_Text textComponent;
        public Graphic placeholder;
        private string _text = "";
        private TMP_FontAsset _fontAsset;
        private float _pointSize;

        /// <summary>Setting a different text, from code or typing, fires onValueChanged.</summary>
        public string text
        {
            get => _text;
            set
            {
                value ??= "";
                if (value == _text) return;
                _text = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>True once the field took the focus through ActivateInputField.</summary>
        public bool isFocused { get; private set; }
        public void ActivateInputField() { isFocused = true; }

        /// <summary>Applies to the text component and a TMP placeholder too.</summary>
        public TMP_FontAsset fontAsset
        {
            get => _fontAsset;
            set
            {
                _fontAsset = value;
                if (textComponent != null) textComponent.font = value;
                if (placeholder is TMP_Text p && p != null) p.font = value;
            }
        }

        public float pointSize
        {
            get => _pointSize;
            set
            {
                _pointSize = value;
                if (textComponent != null) textComponent.fontSize = value;
                if (placeholder is TMP_Text p && p != null) p.fontSize = value;
            }
        }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        public TMP_Text captionText;
        private int _value;

        /// <summary>The chosen option's index, clamped to the options; a change fires onValueChanged.</summary>
        public int value
        {
            get => _value;
            set
            {
                if (options.Count == 0) return;
                value = Mathf.Clamp(value, 0, options.Count - 1);
                if (value == _value) return;
                _value = value;
                RefreshShownValue();
                onValueChanged.Invoke(_value);
            }
        }

        public void AddOptions(List<OptionData> items) { options.AddRange(items); RefreshShownValue(); }
        public void AddOptions(List<string> items) { items.ForEach(t => options.Add(new OptionData(t))); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); _value = 0; RefreshShownValue(); }

        /// <summary>Shows the chosen option's text in the caption.</summary>
        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = options.Count > 0 ? options[Mathf.Clamp(_value, 0, options.Count - 1)].text : "";
        }
    }
}
