/*
 * Holds one text in Thai, English and Chinese and picks one through a process-wide language
 * setting. The static LanguageCode (0 Thai, 1 English, 2 Chinese) is shared by every instance;
 * setting Language updates it, and GetByLanguage reads it.
 */
using System;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

[Serializable]
public class MultiLanguageString
{
    public MultiLanguageString() { }

    public MultiLanguageString(string th, string en, string cn)
    {
        Th = th;
        En = en;
        Cn = cn;
    }

    /// <summary>
    /// OdinSerialize and ShowInInspector let Odin save and show these auto-properties, which
    /// Unity's own serializer does not handle.
    /// </summary>
    [OdinSerialize]
    [ShowInInspector]
    public string Th { get; set; }
    [OdinSerialize]
    [ShowInInspector]
    public string En { get; set; }
    [OdinSerialize]
    [ShowInInspector]
    public string Cn { get; set; }


    public static int LanguageCode = 0;
    public static SystemLanguage Language
    {
        // Any other language, such as SystemLanguage.French, maps to 0, so Thai is the fallback.
        set
        {
            switch (value)
            {
                case SystemLanguage.Thai:
                    LanguageCode = 0;
                    break;
                case SystemLanguage.English:
                    LanguageCode = 1;
                    break;
                case SystemLanguage.Chinese:
                    LanguageCode = 2;
                    break;
                default:
                    LanguageCode = 0;
                    break;

            }
        }

        get
        {
            // LanguageCode is a public field, so values outside 0 to 2 can be set directly; they
            // read back as Thai here and in GetByLanguage.
            switch (LanguageCode)
            {
                case 0:
                    return SystemLanguage.Thai;
                case 1:
                    return SystemLanguage.English;
                case 2:
                    return SystemLanguage.Chinese;
                default:
                    return SystemLanguage.Thai;

            }
        }
    }
    public string GetByLanguage()
    {
        switch (LanguageCode)
        {
            case 0:
                return Th;
            case 1:
                return En;
            case 2:
                return Cn;
            default:
                return Th;

        }
    }

}
