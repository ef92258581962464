using System;
using TMPro;

/// <summary>
/// One entry of a LanguageContainer: the components that show LanguageString, with the font size
/// for the DB font (Thai, English) and the Noto font (Chinese).
/// </summary>
[Serializable]
public class LanguageTemplate
{
    public TMP_Text Text;
    public TMP_Text TextNormal;
    public TMP_InputField Input_Field;
    public MultiLanguageString LanguageString;
    public bool Bold;
    public float DB_Size;
    public float Noto_Size;
}
