using System;
using System.Collections.Generic;
using Pool;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows ISlider images as slides, one focused at a time. Clicking another slide focuses it;
/// clicking the focused slide hands its item to the click action given to Set (without one, the
/// full-screen image viewer opens its picture).
/// </summary>
public class SlideView : UIAbstraction
{
    [Tooltip("One slide; a Button on it takes the clicks, IFocus components on it show the focus")]
    public ImageSlot Prefab;
    public RectTransform Content;

    public event Action<int> OnChangeFocusEvent;

    PoolManager<ImageSlot> _pool;
    readonly List<ImageSlot> _slides = new List<ImageSlot>();
    ISlider[] _items = new ISlider[0];
    Action<ISlider> _onClick;
    int _focusIndex;

    PoolManager<ImageSlot> SlidePool
    {
        get
        {
            if (_pool == null)
            {
                _pool = new PoolManager<ImageSlot>(() => Instantiate(Prefab, Content, false));
            }
            return _pool;
        }
    }

    protected override void OnOpen()
    {
        gameObject.SetActive(true);
    }

    public void Set(ISlider[] items)
    {
        Set(items, item => ImageViewerDisplayer.Instance.Open(item.GetImage()));
    }

    /// <summary>
    /// Rebuilds the slides from pooled ones, focusing the first without raising the event; null
    /// items give no slides.
    /// </summary>
    public void Set(ISlider[] items, Action<ISlider> onClick)
    {
        _items = items ?? new ISlider[0];
        _onClick = onClick;
        _slides.Clear();
        SlidePool.MarkAllAsReusable();
        for (int i = 0; i < _items.Length; i++)
        {
            int index = i;
            SlidePool.ActivateObject(slide =>
            {
                slide.gameObject.SetActive(true);
                ITexture image = _items[index]?.GetImage();
                if (image != null)
                    slide.SetImage(image);
                else
                    slide.SetImage((Texture)null);
                var button = slide.GetComponent<Button>();
                if (button != null)
                {
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() => OnClickSlide(index));
                }
                _slides.Add(slide);
            });
        }
        SlidePool.Cleanup(slide => slide.gameObject.SetActive(false));
        _focusIndex = 0;
        ShowFocus();
    }

    /// <summary>
    /// The index is clamped to the slides, and the focus event is raised even when it is unchanged.
    /// </summary>
    public void ForceFocus(int index)
    {
        _focusIndex = Mathf.Clamp(index, 0, Mathf.Max(0, _items.Length - 1));
        ShowFocus();
        OnChangeFocusEvent?.Invoke(_focusIndex);
    }

    void OnClickSlide(int index)
    {
        if (index != _focusIndex)
        {
            ForceFocus(index);
            return;
        }
        _onClick?.Invoke(_items[index]);
    }

    void ShowFocus()
    {
        for (int i = 0; i < _slides.Count; i++)
        {
            var focus = _slides[i].GetComponent<IFocus>();
            if (focus == null)
                continue;
            if (i == _focusIndex)
                focus.FocusAllComponent();
            else
                focus.UnfocusAllComponent();
        }
    }
}
