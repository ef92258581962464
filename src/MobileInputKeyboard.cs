/*
 * Opens the platform touch-screen keyboard with the options set in the inspector, and each frame
 * moves its own RectTransform vertically with the keyboard. While the keyboard is visible, the
 * anchored y follows the keyboard area's y position. Otherwise the anchored y returns to 0. The x
 * position is never changed.
 */
using System;
using UnityEngine;

[Serializable]
public class MobileInputKeyboard : MonoBehaviour
{
    [SerializeField]
    private TouchScreenKeyboardType _type;
    [SerializeField]
    private bool _hideInput;
    [SerializeField]
    private bool _autoCorrection;
    [SerializeField]
    private bool _multiline;
    [SerializeField]
    private bool _secure;
    [SerializeField]
    private bool _alert;
    [SerializeField]
    private string _placeholder = String.Empty;
    /// <summary>
    /// A negative limit means no limit; zero or more is passed to the keyboard as the maximum
    /// length.
    /// </summary>
    [SerializeField]
    private int _characterLimit = -1;

    public void ShowDeviceKeyboard()
    {
        Debug.Log("Open Device Keyboard! -> " + TouchScreenKeyboard.isSupported);
        TouchScreenKeyboard.hideInput = _hideInput;
        // A negative limit chooses the Open overload without a character limit, so the keyboard's
        // own default applies.
        if (_characterLimit < 0)
        {
            TouchScreenKeyboard.Open(String.Empty, _type, _autoCorrection, _multiline, _secure, _alert, _placeholder);
        }
        else
        {
            TouchScreenKeyboard.Open(String.Empty, _type, _autoCorrection, _multiline, _secure, _alert, _placeholder, _characterLimit);
        }
    }

    private void Update()
    {
        if (TouchScreenKeyboard.visible)
        {
            Rect keyboardRect = TouchScreenKeyboard.area;
            
            transform.rectTransform().anchoredPosition = new Vector2(transform.rectTransform().anchoredPosition.x, keyboardRect.position.y);
        }
        else
        {
            // Runs on every frame the keyboard is not visible, so any y offset set elsewhere is
            // reset to 0.
            transform.rectTransform().anchoredPosition = new Vector2(transform.rectTransform().anchoredPosition.x, 0);
        }
    }
}
