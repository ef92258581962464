/*
 * Caches the child buttons, texts, canvases and rect transforms when set up, routes every button's
 * click to the OnClick action, and puts one label on all texts. OnSetup must run first, since the
 * other methods loop over those cached arrays. Opening and closing toggle the GameObject's active
 * state, and Reload forces a layout rebuild.
 */
using SWork.Unity.Extension;
using UnityEngine;
using UnityEngine.UI;

public class ARLocationButton : UIAbstraction, SWork.UnityUtility.IReload
{
    public System.Action OnClick;
    
    public AutoRotate AutoRotate;
    
    RectTransform[] _canvasTransform;
    Canvas[] _canvas;
    Text[] _texts;

    Button[] _buttons;
    protected override void OnSetup()
    {
        base.OnSetup();
        
        _buttons = GetComponentsInChildren<Button>(true);
        _texts = GetComponentsInChildren<Text>(true);
        _canvas = GetComponentsInChildren<Canvas>(true);
        foreach (var button in _buttons)
        {
            Debug.Log($"Found button -> {button.name}");
            // Clearing first means a repeated setup does not add Click a second time.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(Click);
        }

        // Unlike the lookups above, this one skips inactive children, so Reload rebuilds only the
        // rects that were active at setup.
        _canvasTransform = GetComponentsInChildren<RectTransform>();

        

    }

    protected override void OnOpen()
    {
        base.OnOpen();
        gameObject.SetActive(true);
    }

    public void SetCameraInput(Camera InputCamera)
    {
        foreach (var canvas in _canvas)
        {
           canvas.worldCamera = InputCamera;
        }
    }

    public void Open(string text)
    {
        Open();
        foreach (var t in _texts)
            t.Set(text);
    }

    void RebuildLayout()
    {
        foreach (var canvasTransform in _canvasTransform)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(canvasTransform);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
    }

    public void Click()
    {
        OnClick?.Invoke();
    }

    public void Reload() => RebuildLayout();
}
