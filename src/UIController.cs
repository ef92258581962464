/*
 * Each navigation method first calls CloseAllControllerView with its target, so that controller's
 * view is not closed, then opens the target. The keyword search and OpenTravel hand off to their
 * controller's flow instead of calling OpenView. OpenMap and OpenAR close no views.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Routes navigation to each controller; OpenMap opens an external link instead of a view.
/// </summary>
public class UIController : UniqueBaseSystem<UIController>
{
    public void OpenHome()
    {
        CloseAllControllerView(HomeController.Controller);
        HomeController.Controller.OpenView();
    }

    public void OpenSearch()
    {
        CloseAllControllerView(SearchController.Controller);
        SearchController.Controller.OpenView();
    }
    public void OpenSearch(string keyword)
    {
        CloseAllControllerView(SearchController.Controller);
        // The search view opens only after the search resolves, so until then every other view is
        // already closed.
        SearchController.Controller.SearchAndDisplay(keyword);
    }

    public void OpenProfiler()
    {
        CloseAllControllerView(ProfileController.Controller);
        ProfileController.Controller.OpenView();
    }
    public void OpenMap()
    {
        Application.OpenURL("https://maps.example/travel-map");
    }

    /// <summary>
    /// Starts loading the scene asynchronously without waiting for it.
    /// </summary>
    public void OpenAR()
    {
        SceneManager.LoadSceneAsync("XRScene");
    }
    public void OpenTravel(string filter)
    {
        CloseAllControllerView(TravelController.Controller);
        TravelController.Controller.OpenViewByFilter(filter);
    }

    /// <summary>
    /// With the default null every controller is closed; otherwise only the passed instance is
    /// skipped, matched by reference.
    /// </summary>
    private void CloseAllControllerView(IController exceptionController = null)
    {
        foreach (var controller in CoreController.AllController)
        {
            if (controller != exceptionController)
            {
                controller.CloseView();
            }
        }
    }
}
