/*
 * Home screen canvas that shows a news banner and a search bar, and sends its button actions to
 * the shared UIController. During setup it subscribes to the search bar's event, registers itself
 * with the HomeController and copies the news database into an array. Each time it opens, it
 * closes the search bar and passes that array to the banner; closing the screen also closes the
 * banner.
 */
using System.Net.Mime;
using Boo.Lang;
using Firebase.Extensions;
using SWork.Unity.Extension;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class HomeView : CanvasUI, IView {
    private HomeController _controller;

    [Header("Setting")] public NewsDatabase NewsDatabase;

    [Header("Component")] public NewsDisplayer NewsBanner;
    public SearchBar SearchPanel;

    IContent[] _newsData;

    protected override void OnInitialize() {
        base.OnInitialize();
    }

    protected override void OnSetup() {
        base.OnSetup();

        SearchPanel.SearchEvent += SearchWithKeyword;
        _controller = ControllerBase<HomeController>.Controller;
        _controller.SetView(this);


        // The array is copied only here, so later changes to NewsDatabase.Data do not appear until
        // setup runs again.
        _newsData = this.NewsDatabase.Data.ToArray();
    }

    protected override void AutoRunWhenSceneStart() {
        UIController.Instance.OpenHome();
        Debug.Log("Open home");
    }

    private void ResetUI() {
        CloseSearchBar();
    }

    protected override void OnOpen() {
        ResetUI();
        NewsBanner.Open(_newsData);
        base.OnOpen();
    }

    protected override void OnClose() {
        base.OnClose();
        NewsBanner.Close();
    }

    public void OpenHamburgur() {
        UIController.Instance.OpenProfiler();
    }

    public void OpenSearchPage(string keyword) {
        UIController.Instance.OpenSearch(keyword);
    }

    public void OpenMap() {
        UIController.Instance.OpenMap();
    }

    public void OpenTravel(string filter) {
        UIController.Instance.OpenTravel(filter);
    }

    public void OpenAR() {
        UIController.Instance.OpenAR();
    }

    public void OpenSearchBar() {
        SearchPanel.Open();
    }

    public void CloseSearchBar() {
        SearchPanel.Close();
    }

    /// <summary>
    /// A submitted search keyword goes straight to the search page.
    /// </summary>
    void SearchWithKeyword(string input) {
        OpenSearchPage(input);
    }
}
