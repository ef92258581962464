/*
 * Adds a Text extension that deactivates the object when its text is empty.
 */
using UnityEngine.UI;
using UnityEngine;

public static class EXex
{
  public static void HideIfNoText(this Text text, int a = 0)
  {
    text.gameObject.SetActive(text.text.Equals(string.Empty) == false);
  }
}
