using System;
using UnityEngine;

/// <summary>
/// The look and keyword of one travel filter button; the keyword is a Category name.
/// </summary>
[Serializable]
public struct FilterButtonStruct
{
    public MultiLanguageString Name;
    public Sprite Icon;
    public string FilterKeyword;
}
