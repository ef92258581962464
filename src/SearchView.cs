/*
 * Registers itself with SearchController on setup and routes search-bar submissions to it. The
 * controller stores the matches here and opens the view, whose OnOpen hands them to the banner
 * displayer with clicks forwarded to the location review.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SearchView : CanvasUI, IView
{
    public RectTransform Content;
    public SearchBar SearchBar;

    List<ILocation> _currentData;
    protected override void OnSetup()
    {
        base.OnSetup();
        SearchBar.SearchEvent += OpenSearch;
        SearchController.Controller.SetView(this);
    }


    [Header("Location List")]
    public LocationBannerDisplayer LocationDisplayer;

    protected override void OnClose()
    {
        base.OnClose();
        LocationDisplayer.Close();
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // Before any search has resolved, _currentData is null, so an empty list is shown.
        LocationDisplayer.Open(_currentData ?? new List<ILocation>(), OnClick);
    }

    public void OpenSearch(string keyword)
    {
        SearchController.Controller.SearchAndDisplay(keyword);
    }

    public void SetSearchBarInput(string keyword)
    {
        SearchBar.SetInput(keyword);
    }

    public void SetData(List<ILocation> locations)
    {
        _currentData = locations;
    }

    private void OnClick(ILocation location)
    {
        LocationReviewController.Controller.Open(location);
    }

    #region Button Event
    public void OpenHome()
    {
        UIController.Instance.OpenHome();
    }

    #endregion

}
