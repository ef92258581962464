/*
 * Sets a Text component's content to the string configured for the current language, and keeps a
 * static event that broadcasts language changes to every live instance. Setting Language first
 * updates MultiLanguageString's shared language and then notifies subscribers, so handlers read
 * the new value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SWork.Extension;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using SWork.Unity.Extension;

[RequireComponent(typeof(Text))]
public class LanguageOverrideText : SerializedMonoBehaviour
{
    [OdinSerialize, ShowInInspector]
    public Dictionary<SystemLanguage, string> Setting;
    private Text _text;

    public static SystemLanguage Language
    {
        set
        {
            MultiLanguageString.Language = value;
            if (LanguageChangeEvent == null)
                return;

            LanguageChangeEvent(MultiLanguageString.Language);
        }
        get
        {
            return MultiLanguageString.Language;
        }
    }

    static event Action<SystemLanguage> LanguageChangeEvent;
    public static SystemLanguage Subscribe(Action<SystemLanguage> onLanguageChange)
    {
        LanguageChangeEvent += onLanguageChange;
        return Language;
    }
    public static SystemLanguage Unsubscribe(Action<SystemLanguage> onLanguageChange)
    {
        LanguageChangeEvent -= onLanguageChange;
        return Language;
    }

    public Text Text
    {
        set
        {
            _text = value;
        }
        get
        {
            if (_text == null)
            {
                _text = GetComponent<Text>();
            }

            return _text;
        }
    }

    private void Awake()
    {
        // Subscribe returns the current language, so the text is applied once right away and again
        // on every later change.
        ChangeText(Subscribe(ChangeText));
    }

    private void ChangeText(SystemLanguage language)
    {
        string text = Text.text;
        // TryGetValue overwrites text, so the earlier read serves only as a default; a missing
        // language leaves the displayed text unchanged.
        if (Setting.TryGetValue(language, out text))
            Text.Set(text);
    }

    private void Reset()
    {
        Setting = new Dictionary<SystemLanguage, string>();
        Setting.Add(SystemLanguage.Thai, string.Empty);
        Setting.Add(SystemLanguage.English, string.Empty);
        Setting.Add(SystemLanguage.Chinese, string.Empty);
    }

    private void OnDestroy()
    {
        // Removes the handler so the static event no longer calls into a destroyed component.
        Unsubscribe(ChangeText);
    }

}
