using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// AR content of one site, loaded from an XR bundle. ID is the site's ID; LanguageSoundURL holds the
/// narration file of each language.
/// </summary>
public class XRData : SerializedScriptableObject
{
    public string ID;
    public Dictionary<SystemLanguage, string> LanguageSoundURL = new Dictionary<SystemLanguage, string>();
}
