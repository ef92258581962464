/*
 * A popup menu entry whose Button forwards clicks to whichever callback SetupButton last stored.
 * Awake adds the click listener once, and the listener reads the callback at click time. That lets
 * SetupButton swap the callback and Cleanup clear it without touching the listener.
 */
using System;
using SWork.Unity.Extension;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class PopupMenuObject : MonoBehaviour
{
    public Text Text;
    public Image Seperator;
    private Action _clickedCallback;
    private Button _button;

    public Button Button
    {
        get
        {
            // The Button component is looked up on first access and cached.
            if (_button == null)
            {
                _button = GetComponent<Button>();
            }

            return _button;
        }
    }

    private void Awake()
    {
        Button.onClick.AddListener(() =>
        {
            _clickedCallback?.Invoke();
        });
        
       
    }

    public void SetupButton(string text, Action clickcallback,bool hideSeperator = false)
    {
        Text.Set(text);
        _clickedCallback = clickcallback;
        Seperator.SetActiveOfGameObject(!hideSeperator);
        Seperator.SetEnable(!hideSeperator);
    }

    public void Cleanup()
    {
        Text.Set(String.Empty);
        Seperator.ActiveGameObject();
        _clickedCallback = null;
    }
}
