/*
 * A 0-to-1 progress bar. If ProgressionImage is a Filled image it sets the fill amount; otherwise
 * it resizes the image width to a fraction of LimitSize's width. The maximum is always 1, and
 * SetMaxValue does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Progressbar : MonoBehaviour, IProgression
{
    public Image ProgressionImage;

    public Image LimitSize;

    public float ProgressTime = 0;

    public float _currentValue = 0;

    public float _targetValue = 0;

    /// <summary>
    /// _currentValue records what is displayed, and GetCurrentValue returns it.
    /// </summary>
    private void DisplayValue(float value)
    {
        _currentValue = value;
        if (ProgressionImage.type == Image.Type.Filled)
        {
            SetFillValue(value);
        }
        else
        {
            Resize(value);
        }
    }

    private void Resize(float value)
    {
        Vector2 pos = ProgressionImage.rectTransform.anchoredPosition;
        // The pivot is set to the left edge so the bar grows to the right from a fixed start; for
        // a value of 0.25 and a LimitSize width of 400, sizeDelta.x becomes 100.
        ProgressionImage.rectTransform.pivot = new Vector2(0, 0.5f);
        ProgressionImage.rectTransform.sizeDelta = new Vector2(LimitSize.rectTransform.rect.size.x * value, ProgressionImage.rectTransform.rect.size.y);
        ProgressionImage.rectTransform.anchoredPosition = pos;
    }

    private void SetFillValue(float value)
    {
        ProgressionImage.fillAmount = value;
    }

    public float GetCurrentValue()
    {
        return _currentValue;
    }

    public float GetMaxValue()
    {
        return 1;
    }

    public virtual void SetCurrentValue(float value)
    {
        // Out-of-range input is clamped: 1.5 displays as 1 and -0.2 as 0.
        _targetValue = Mathf.Clamp(value, 0, 1);
        DisplayValue(_targetValue);
    }

    public virtual void SetMaxValue(float value)
    {
       
    }
}
