/*
 * Draws a rating as a row of star graphics and raises OnValueChangeEvent when the value is set
 * through the public setter. Open sets the value without raising the event. Interactable is polled
 * each frame and copied to every star's Button when it changes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SWork.Unity.Extension;
using System;

public class StarRateBar : MonoBehaviour, IProgression
{
    [Header("Component")]
    public ImageStateGraphic[] Stars;

    [Header("Value")]
    public float CurrentStar = 0;
    public float MaxStar = 0;
    public Action<float> OnValueChangeEvent;
    public bool Interactable = true;

    /// <summary>
    /// Starts true, so setting Interactable to false takes effect on the next Update.
    /// </summary>
    private bool _currentInteractable = true;

    private void Update()
    {
        if (_currentInteractable != Interactable)
        {
            _currentInteractable = Interactable;
            SetInteractStarButton(_currentInteractable);
        }
    }

    private void SetInteractStarButton(bool interactable)
    {
        Debug.Log("Deactive quick star");
        foreach (var star in Stars)
        {
            Button btn = star.GetComponent<Button>();
            if (btn != null)
            {
                btn.interactable = interactable;
            }
        }
    }
    public float GetCurrentValue()
    {
        return CurrentStar;
    }
    public float GetMaxValue()
    {
        return MaxStar;
    }
    public void Open(float current, float max)
    {
        this.ActiveGameObject();

        SetCurrentValue(current, false);
        // MaxStar is only stored; how many stars are drawn depends on the length of Stars.
        SetMaxValue(max);
    }
    private void SetCurrentValue(float value, bool triggerEvent)
    {
        CurrentStar = value;
        for (int i = 0; i < Stars.Length; i++)
        {
            // Stars with an index below the value are lit, e.g. 2.5 lights indexes 0, 1 and 2,
            // which is three stars.
            if (i < value)
            {
                Stars[i].FocusAllComponent();
            }
            else
            {
                Stars[i].UnfocusAllComponent();
            }
        }
        if (triggerEvent)
            OnValueChangeEvent?.Invoke(value);
    }
    public void SetCurrentValue(float value)
    {
        SetCurrentValue(value, true);
    }
    public void SetMaxValue(float value)
    {
        MaxStar = value;
    }
}
