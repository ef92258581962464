/*
 * Declares an empty class that has no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FontFormat {
}
