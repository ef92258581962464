/*
 * Filter button whose label and icon come from a FilterButtonStruct and whose highlight is driven
 * by the ColorStateGraphic children gathered at initialization. Every Set re-runs initialization,
 * so the icon size is re-read, the graphics are gathered again and the button is unfocused before
 * the new label and sprite are applied.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class TravelFilterButton : UIAbstraction
{
    public Button Button
    {
        get
        {
            return GetComponent<Button>();
        }
    }

    [Header("Component")]
    public Text Text;

    [Header("Setting")]
    public bool IsUseDefaultIconSize;
    public Image Icon;

    ColorStateGraphic[] _stateGraphics;
    Vector2 _originalSize;
    FilterButtonStruct _setup;

    protected override void OnInitialize()
    {
        _originalSize = Icon.rectTransform.rect.size;
        CollectGraphicState();
        UnFocus();
        
    }

    void CollectGraphicState()
    {
        // The true argument includes inactive children.
        _stateGraphics = GetComponentsInChildren<ColorStateGraphic>(true);
    }

    private void OnEnable()
    {
        // Resolves the stored setup's name again each time the object is enabled.
        Set(_setup.Name?.GetByLanguage() ?? String.Empty, _setup.Icon);
    }
    public void Set(FilterButtonStruct setup)
    {
        _setup = setup;
        Set(_setup.Name?.GetByLanguage() ?? String.Empty, _setup.Icon);
    }
    public void Set(string text, Sprite sprite)
    {
        OnInitialize();
        Text.text = text;
        SetImage(sprite);
    }

    private void SetImage(Sprite sprite)
    {
        if (Icon != null)
        {
            Icon.sprite = sprite;
        }

        // Uses either the sprite's native size or the size recorded at the latest initialization.
        if (IsUseDefaultIconSize)
        {
            Icon.SetNativeSize();
        }
        else
        {
            Icon.rectTransform.sizeDelta = new Vector2(_originalSize.x, _originalSize.y);
        }
    }

    public void Focus()
    {
        if (_stateGraphics == null)
            return;
        foreach (var graphic in _stateGraphics)
        {
            // Destroyed graphics compare equal to null in Unity and are skipped.
            if (graphic == null)
                continue;
            graphic.Focus();
        }
    }
    public void UnFocus()
    {
        if (_stateGraphics == null)
            return;
        foreach (var graphic in _stateGraphics)
        {
            if (graphic == null)
                continue;
            graphic.Unfocus();
        }
    }
}
