/*
 * Travel screen that builds one filter button per configured entry on setup, each calling
 * TravelController.OpenViewByFilter with its keyword, and registers itself as the controller's
 * view. From then on the controller drives it: it focuses a filter button, toggles the loading
 * animation and stores the filtered locations, which OnOpen passes to the banner displayer with
 * clicks opening the location review.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SWork.Unity.Extension;

public class TravelView : CanvasUI, IView
{
    public TravelController Controller;

    [Header("Header")]
    public Text HeaderText;

    [Header("Filter")]
    public TravelFilterSetting ButtonSetting;

    public RectTransform FilterButtonContent;
    #region Filter Button
    /// <summary>
    /// Keyed by FilterKeyword; a duplicate keyword overwrites the earlier entry, which leaves that
    /// button clickable but never focused.
    /// </summary>
    Dictionary<string, TravelFilterButton> _buttons;

    protected override void OnInitialize()
    {
        base.OnInitialize();

        _buttons = new Dictionary<string, TravelFilterButton>();
    }
    #endregion

    [Header("Location Content")]
    public Animator LoadingAnimation;
    public LocationBannerDisplayer LocationDisplayer;
    #region LocationData
    List<ILocation> _locationDatas;
    List<ILocation> LocationDatas
    {
        get
        {
            // Replaces null lazily, so after SetData(null) the list reads as empty.
            if (_locationDatas == null)
            {
                _locationDatas = new List<ILocation>();
            }
            return _locationDatas;
        }
        set
        {
            _locationDatas = value;
        }
    }
    #endregion

    #region UI UX Prototype
    protected override void OnSetup()
    {
        base.OnSetup();

        SetupFilterButton();

        Controller = TravelController.Controller;
        Controller.SetView(this);
    }

    private void SetupFilterButton()
    {
        foreach (var buttonSetting in ButtonSetting.Buttons)
        {
            var button = Instantiate(ButtonSetting.Prefab, FilterButtonContent, false);
            button.Set(buttonSetting);
            button.Button.onClick.AddListener(() =>
            {
                // Each foreach iteration captures its own buttonSetting, so every listener sends
                // its own keyword.
                Controller.OpenViewByFilter(buttonSetting.FilterKeyword);
                Debug.Log("Click Button >" + buttonSetting.Name);
            });
            _buttons[buttonSetting.FilterKeyword] = button;
        }
    }

    #endregion
    protected override void OnClose()
    {
        base.OnClose();
        LocationDisplayer.Close();
    }

    #region Button Event

    public void OpenHome()
    {
        UIController.Instance.OpenHome();
    }

    public void OpenMap()
    {
        UIController.Instance.OpenMap();
    }
    #endregion

    public void FocusFilterButton(string filter)
    {
       
        // Unfocuses every button first; a filter with no button leaves none focused.
        foreach (var key in _buttons.Keys)
        {
            _buttons[key].UnFocus();
        }

        if (_buttons.ContainsKey(filter))
        {
            _buttons[filter].Focus();
        }
    }

    protected override void OnOpen()
    {
        // Shows the stored list before the base open logic runs.
        LocationDisplayer.Open(LocationDatas, OpenLocationReviewView);
        base.OnOpen();
    }


    public void Open(List<ILocation> locations)
    {
        SetData(locations);
        Open();
    }


    public void PlayLoadingAnimation()
    {
        LoadingAnimation.ActiveGameObject();
        LoadingAnimation.Play(0);
    }

    public void StopLoadingAnimation()
    {
        LoadingAnimation.DeactiveGameObject();
    }


    private void SetData(List<ILocation> locations)
    {
        LocationDatas = locations;
    }
    private void OpenLocationReviewView(ILocation location)
    {
        LocationReviewController.Controller.Open(location);
    }
}
