/*
 * Filters the location list by name for SearchView: the keyword is written into the search bar at
 * once, and the view gets the matches and opens only after the location list resolves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RSG;
using Core.System;

public class SearchController : ControllerBase<SearchController>
{
    public SearchView View
    {
        get
        {
            return (SearchView)GetView();
        }
    }

    public override void SetView(IView view)
    {
        // Any other view type is ignored, which keeps the View cast valid.
        if (view is SearchView)
        {
            base.SetView(view);
        }
    }

    public void SearchAndDisplay(string keyword)
    {
        Debug.Log("Search controller get keyword => [" + keyword + "] and display to Search display");
        View.SetSearchBarInput(keyword);

        // The view opens once the search resolves, with its results.
        GetData(keyword)
            .Then((locations) =>
            {
                View.SetData(locations);
                OpenView();
            });
    }

    private IPromise<List<ILocation>> GetData(string keyword)
    {
        return LocationSystem.Instance.GetLocationList()
            .Then((locations) =>
           {
               // Case-sensitive substring match: the keyword "Park" keeps "Central Park" but not
               // "park lane", and an empty keyword keeps every location.
               return locations.Where((location) => location.GetName().Contains(keyword))
                               .ToList();
           });
    }
}
