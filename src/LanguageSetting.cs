using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The languages offered by the language selector, each with the text of its button.
/// </summary>
[CreateAssetMenu(fileName = "LanguageSetting", menuName = "UI/Language/Setting")]
public class LanguageSetting : ScriptableObject
{
    public List<LanguageOverrideText> Setting;

    [Serializable]
    public class LanguageOverrideText
    {
        public SystemLanguage Language;
        public string DisplayText;
    }
}
