/*
 * Pairs a UI Text component with the trilingual string it should show.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[Serializable]
public class ObjectText{
    public Text objText;
    public MultiLanguageString text;
}
