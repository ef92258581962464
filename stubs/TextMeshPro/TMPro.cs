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
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public TMP_Text textComponent;
        public Graphic placeholder;
        private string _text = "";
        private TMP_FontAsset _fontAsset;
        private float _pointSize;

        public string text { get => _text; set => _text = value ?? ""; }
        /// <summary>
        /// Does nothing here; in TextMeshPro it focuses the field and starts editing.
        /// </summary>
        public void ActivateInputField() { }

        /// <summary>Font and size apply to the text component and a TMP placeholder too.</summary>
        public TMP_FontAsset fontAsset { get => _fontAsset; set { _fontAsset = value; Each(t => t.font = value); } }
        public float pointSize { get => _pointSize; set { _pointSize = value; Each(t => t.fontSize = value); } }

        private void Each(Action<TMP_Text> set)
        {
            if (textComponent != null) set(textComponent);
            if (placeholder is TMP_Text p && p != null) set(p);
        }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        /// <summary>
        /// Set through value, which raises no change event here, unlike TextMeshPro's dropdown,
        /// which invokes onValueChanged.
        /// </summary>
        private int _value;

        /// <summary>The chosen option's index, clamped to the options.</summary>
        public int value { get => _value; set { if (options.Count > 0) _value = Mathf.Clamp(value, 0, options.Count - 1); } }

        public void AddOptions(List<string> items) => items.ForEach(t => options.Add(new OptionData(t)));
        public void ClearOptions() { options.Clear(); _value = 0; }
    }
}
