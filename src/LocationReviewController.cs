/*
 * Drives the location review screen. Open shows the location right away, downloads its review to
 * fill the cover and content, then loads the user data. DisplayUserReviewData chains, in order:
 * the rating, the signed-in user's own review for the quick rating, and the list of all user
 * reviews, each step starting after the previous promise resolves. _isFetch and _fetchLocation
 * guard that chain, so a second request for the same location is ignored while one runs; Finally
 * clears the flag whether the chain succeeds or fails. It also builds a directions URL from the
 * device's last position to the location, used both for the map and for sharing.
 */
using System.Collections.Generic;
using Core.System;
using UnityEngine;

public class LocationReviewController : ControllerBase<LocationReviewController>,IController
{
    private bool _isFetch = false;
    private ILocation _fetchLocation;
    public LocationReviewView View => (LocationReviewView)GetView();
    
   
    public override void SetView(IView view)
    {
        // Views of any other type are ignored.
        if (view is LocationReviewView)
        {
            base.SetView(view);
        }
    }

    public void Open(ILocation location)
    {
        Debug.Log("LocationReviewController : Open");
        View.Open(location);
        DownloadLocationReview(location.GetIdentify())
            .Then((review) =>
            {
                View.DisplayCoverImage(review);
                View.DisplayLocationContent(review);
            }).Then(() => DisplayUserReviewData(location));
    }

    private bool IsPulling(ILocation location)
    {
        // Only a location with the same identifier as the one being fetched counts as in progress;
        // a different location starts a new fetch and takes over the guard fields.
        return _isFetch && _fetchLocation.GetIdentify().Equals(location.GetIdentify());
    }
    
    public void DisplayUserReviewData(ILocation location)
    {
        if (IsPulling(location))
        {
            return;
        }
        
        _fetchLocation = location;
        _isFetch = true;
        DownloadLocationReview(location.GetIdentify()).Then((locationReview) =>
        {
            View.DisplayLocationRating(locationReview);
        }).Then(()=>
        {
            // With no signed-in user, an empty UID is passed.
            return ReviewSystem.Instance.GetUserReview(location.GetIdentify(), User.Instance?.UID ?? string.Empty);
        }).Then((selfReview) =>
        {
            // Without an own review, the quick rating is left as it was.
            if (selfReview != null)
                DisplayQuickRate(selfReview);
        }).Then(() => { return DownloadUserReviews(location); }).Then((userReviews) =>
        {
            View.DisplayUserReviews(location, userReviews.ToArray());
        }).Finally(()=>
        {
            _isFetch = false;
        });
    }
   
    public RSG.IPromise<ILocationReview> DisplayLocationContent(ILocation location)
    {
        return DownloadLocationReview(location.GetIdentify()).Then((locationReview) =>
        {
            View.DisplayLocationContent(locationReview);
            return locationReview;
        });
    }

    private void DisplayQuickRate(Review selfReview)
    {
        if (selfReview != null)
        {
            View.DisplayQuickRate(selfReview.Star);
        }
        else View.DisplayQuickRate(0);
    }
    
    
    public RSG.IPromise<ILocationReview> DownloadLocationReview(string locationID)
    {
        return LocationSystem.Instance.GetLocationReview(locationID);
    }

    public RSG.IPromise<System.Collections.Generic.List<IReviews>> DownloadUserReviews(ILocation location)
    {
        return ReviewSystem.Instance.GetAllUserReviews(location);
    }

    public void ShareLocationToFacebook(ILocation location)
    {
        FacebookHandler.Share(GetLocationURL(location));
    }

    public void OpenGoogleMap(ILocation location)
    {
        Application.OpenURL(GetLocationURL(location));
    }

    public string GetLocationURL(ILocation location)
    {
        // The origin is the device's last known position, not a fresh reading.
        var devicePosition = LocationInput.Instance.LastPosition;
        GoogleMapUrlBuilder googleMapUrl =
            new GoogleMapUrlBuilder()
            {
                OriginLocation = new GeoCoordinate()
                {
                    Latitude = devicePosition.Latitude,
                    Longitude = devicePosition.Longtitude
                },
                DestinationLocation = location.GetGeocoordinate()
            };
        return googleMapUrl.GetGoogleMapDirectionURL(15f);
    }
}
