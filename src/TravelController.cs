/*
 * Opens TravelView for a category filter: the view opens and highlights the filter at once, then a
 * coroutine promise waits for LocationSystem to be ready. After that the full location list is
 * fetched, reduced to entries whose category equals the filter, and passed to the view, which
 * shows its previous list until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using UnityEngine;
using Core.System;

public class TravelController : ControllerBase<TravelController>
{
    public int T_DataSize = 10;
    public TravelView View
    {
        get
        {
            return (TravelView)GetView();
        }
    }

    public override void SetView(IView view)
    {
        if (view is TravelView)
        {
            base.SetView(view);
        }
    }

    string _currentFilter = string.Empty;

    public void OpenViewByFilter(string filter)
    {
        _currentFilter = filter;

        View.Open();
        View.FocusFilterButton(filter);

        // Polls each frame until ready; each frame of waiting reports progress, which starts the
        // animation.
        Promises.Coroutine<bool>((promise) => WaitingServerReady(promise))
                .Progress(p => OnProgress(p))
                .Then((result) =>
                {
                    // Runs even when no progress was reported, so stopping the animation does not
                    // depend on it having started.
                    CloseLoadingAnimation();
                    return GetLocationsFromDatabase();
                })
                .Then((result) => FilterData(result, filter))
                .Then((result) =>
                {
                    DisplayLocation(result);
                });
    }

    private void OnProgress(float p)
    {
        View.PlayLoadingAnimation();
    }

    private void CloseLoadingAnimation()
    {
        View.StopLoadingAnimation();
    }

    private System.Collections.IEnumerator WaitingServerReady(Promise<bool> promise)
    {
        // The readiness check runs before the first yield, so an already-ready system resolves
        // with no progress report and the loading animation never starts.
        while (LocationSystem.Instance.IsReady() == false)
        {
            yield return null;
            promise.ReportProgress(0f);
        }

        promise.Resolve(true);
    }

    IPromise<List<ILocation>> GetLocationsFromDatabase()
    {
        return LocationSystem.Instance.GetLocationList();
    }
    private void DisplayLocation(List<ILocation> locations)
    {
        View.Open(locations);
        Debug.Log("Open Travel view with -> " + locations.Count);
    }

    private bool FilterData(ILocation location, string filter)
    {
        return location.GetCategory().Equals(filter);
    }
    private List<ILocation> FilterData(List<ILocation> locations, string filter)
    {
        // Exact string equality: the category "Beach" matches the filter "Beach" but not "beach",
        // and an empty filter keeps only empty categories.
        return locations.Where(location => location.GetCategory().Equals(filter)).ToList();
    }
}
