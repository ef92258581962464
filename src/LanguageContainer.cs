/*
 * Applies the current MultiLanguageString.Language to a set of TextMeshPro texts and input fields
 * each time the component is enabled. ChangeLanguage walks the LanguageTemplate entries and writes
 * each entry's localized string. It then asks ChangeFont for the font asset and CheckBold for the
 * style, and both read the same static language. Sizes come from each entry's DB_Size or
 * Noto_Size, so both fonts and the per-entry sizes have to be assigned for the result to look
 * right.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine.UI;
using TMPro;

public class LanguageContainer : SerializedMonoBehaviour {
    /// <summary>
    /// Font_DB serves Thai, English and any unlisted language; Font_Noto serves only Chinese.
    /// </summary>
    [Header("Font DB")]
    public TMP_FontAsset Font_DB;
    [Space(10)]
    [Header("Font Noto")]
    public TMP_FontAsset Font_Noto;

    /// <summary>
    /// Odin serializes this array rather than Unity. It must not be null when the component
    /// enables, because ChangeLanguage reads its Length without a check. Each entry may fill any
    /// mix of Text, TextNormal and Input_Field.
    /// </summary>
    [ShowInInspector]
    [OdinSerialize]
    public LanguageTemplate[] LanguageTemplate;

    /// <summary>
    /// Text, fonts and sizes are reapplied each time the container is enabled, so a language change
    /// shows the next time it is enabled.
    /// </summary>
    void OnEnable()
    {
        ChangeLanguage();
    }

    void ChangeLanguage()
    {
        Debug.Log("Change");
        for (int i = 0; i < LanguageTemplate.Length; i++)
        {
            //Text Component
            if (LanguageTemplate[i].Text != null)
            {
                LanguageTemplate[i].Text.text = LanguageTemplate[i].LanguageString.GetByLanguage();
                LanguageTemplate[i].Text.font = ChangeFont();
                LanguageTemplate[i].Text.fontStyle = CheckBold(LanguageTemplate[i].Bold);
                // Thai and English use the DB size and Chinese the Noto size; any other language
                // keeps the size already set.
                if (MultiLanguageString.Language == SystemLanguage.Thai || MultiLanguageString.Language == SystemLanguage.English)
                {
                    LanguageTemplate[i].Text.fontSize = LanguageTemplate[i].DB_Size;
                } else if (MultiLanguageString.Language == SystemLanguage.Chinese)
                {
                    LanguageTemplate[i].Text.fontSize = LanguageTemplate[i].Noto_Size;
                }
            }
            //Text Component without Bold
            if (LanguageTemplate[i].TextNormal != null)
            {
                // TextNormal gets text, font and style but keeps its own font size for every
                // language.
                LanguageTemplate[i].TextNormal.text = LanguageTemplate[i].LanguageString.GetByLanguage();
                LanguageTemplate[i].TextNormal.font = ChangeFont();
                LanguageTemplate[i].TextNormal.fontStyle = CheckBold(LanguageTemplate[i].Bold);
            }
            //Input Field Component
            if (LanguageTemplate[i].Input_Field != null)
            {
                // The placeholder must carry a TMP_Text component, or GetComponent returns null
                // here.
                LanguageTemplate[i].Input_Field.placeholder.gameObject.GetComponent<TMP_Text>().text = LanguageTemplate[i].LanguageString.GetByLanguage();
                // Only the placeholder text is localized; whatever the user has typed stays as it
                // is.
                LanguageTemplate[i].Input_Field.fontAsset = ChangeFont();
                if (MultiLanguageString.Language == SystemLanguage.Thai || MultiLanguageString.Language == SystemLanguage.English)
                {
                    // The field's point size and its placeholder's size get the same value, so
                    // typed text and hint text match.
                    LanguageTemplate[i].Input_Field.pointSize = LanguageTemplate[i].DB_Size;
                    LanguageTemplate[i].Input_Field.placeholder.gameObject.GetComponent<TMP_Text>().fontSize = LanguageTemplate[i].DB_Size;
                } else if (MultiLanguageString.Language == SystemLanguage.Chinese)
                {
                    LanguageTemplate[i].Input_Field.pointSize = LanguageTemplate[i].Noto_Size;
                    LanguageTemplate[i].Input_Field.placeholder.gameObject.GetComponent<TMP_Text>().fontSize = LanguageTemplate[i].Noto_Size;
                }
            }
        }
    }
    // region Font ========================================================================
    TMP_FontAsset ChangeFont()
    {
        // Any other language falls back to Font_DB. For example, Japanese renders with the DB font
        // and keeps its earlier size.
        if (MultiLanguageString.Language == SystemLanguage.Thai)
        {
            return Font_DB;
        } else if (MultiLanguageString.Language == SystemLanguage.English)
        {
            return Font_DB;
        } else if (MultiLanguageString.Language == SystemLanguage.Chinese)
        {
            return Font_Noto;
        }
        return Font_DB;
    }

    FontStyles CheckBold(bool value)
    {
        // Bold results only for Thai or English with value true. Every other path returns Normal,
        // so Chinese with Bold set still gives Normal.
        if (((MultiLanguageString.Language == SystemLanguage.Thai) || (MultiLanguageString.Language == SystemLanguage.English)) && value)
        {
            return FontStyles.Bold;
        } else if ((MultiLanguageString.Language == SystemLanguage.Thai) || (MultiLanguageString.Language == SystemLanguage.English) && !value)
        {
            return FontStyles.Normal;
        } else if (MultiLanguageString.Language == SystemLanguage.Chinese)
        {
            return FontStyles.Normal;
        }
        return FontStyles.Normal;
    }
    // endregion Font ======================================================================
}
