/*
 * Shows one location's page: header, cover image, post and contact content, tiered star rating, a
 * quick star bar and the list of user reviews. OnSetup registers the view with
 * LocationReviewController and wires the review list and quick bar events. Open(location) clears
 * the sub-displays, stores the location and fills the content when it is an ILocationReview. It
 * then opens the page, and OnOpen resets the quick bar and asks the controller for the user review
 * data. Quick ratings and full posts both go through ReviewSystem.SubmitUserReview and then reload
 * the reviews through the controller.
 */
using Core;
using Core.System;
using DG.Tweening;
using Newtonsoft.Json;
using RSG;
using Sirenix.OdinInspector;
using SWork.Unity.Extension;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LocationReviewView : CanvasUI, IView
{

    [Header("Setting")]
    public bool DisablePostWhenLogout = true;
    public PosterDisplayer PosterDisplayer;

    [Header("Button")]
    public Button PostButton;
    public Button ShareButton;

    [Header("Component")]
    public RectTransform Content;
    public ReviewLocationHeaderComponent Header;
    public CoverImageDisplayer CoverImage;
    public LocationReviewDisplayer Post;
    public ContactDisplayer Contact;
    public UserRatingDisplayer StarReview;
    public StarRateBar QuickStarRating;
    public ReviewDisplayer UserReviewsDisplayer;

    /// <summary>
    /// The location currently shown; submits, quick rates, sharing and the map link all read it
    /// rather than a parameter.
    /// </summary>
    private ILocation _referenceLocation;
    private LocationReviewController _controller;

    protected override void OnSetup()
    {
        base.OnSetup();

        _controller = ControllerBase<LocationReviewController>.Controller;
        // SetView gives the controller this view to work with.
        _controller.SetView(this);

        // The review list raises this after it builds its rows and again as each author's data
        // arrives, so the outer page's layout follows the list's height.
        UserReviewsDisplayer.RebuildContentEvent += RebuildContentSize;
        // The quick bar raises this only through its public SetCurrentValue; DisplayQuickRate
        // redraws through Open, which passes no event, so resetting the bar never submits a
        // rating.
        QuickStarRating.OnValueChangeEvent += value =>
        {
            PushQuickRate(_referenceLocation, User.Instance?.UID, value);
        };
    }
    private void DisplayUserOnlyUI()
    {
        // The logged-in branch only shows the post button; the quick bar's visibility is set
        // afterwards by DisplayQuickRate(0) in OnOpen.
        if (DisablePostWhenLogout && !User.IsUserLogin())
        {
            DisplayPostButton(false);
            DisplayQuickRate(false);
        }
        else
        {
            DisplayPostButton(true);
        }
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        DisplayUserOnlyUI();
        // Each opening starts the quick bar at zero stars: interactive when logged in, hidden
        // otherwise.
        DisplayQuickRate(0);

        _controller.DisplayUserReviewData(_referenceLocation);
    }

    public void Open(ILocation location)
    {
        // Clearing runs before the null check, so even a null location empties the sub-displays.
        CleanUI();

        Set(location);
        DisplayUserOnlyUI();
        // A null location leaves the previous one in place (Set ignores null), and the page is not
        // opened.
        if (location == null)
            return;

        Header.Open(location.GetName());

        if (_referenceLocation != null)
        {
            CoverImage.Open(_referenceLocation);
        }
        if (_referenceLocation is ILocationReview)
        {
            ILocationReview reviews = _referenceLocation as ILocationReview;
            DisplayCoverImage(reviews);
            DisplayLocationContent(reviews);
            DisplayLocationRating(reviews);
        }

        Open();
    }
    void CleanUI()
    {
        CoverImage.CleanupUI();
        Post.CleanupUI();
        Contact.CleanupUI();

        StarReview.CleanupUI();
        UserReviewsDisplayer.CleanupUI();
    }

    void Set(ILocation location)
    {
        if (location == null)
            return;

        // The scroll position resets only when the identity changes; reopening the same location
        // keeps where the user had scrolled.
        if (_referenceLocation?.GetIdentify() != location?.GetIdentify())
        {
            Content.anchoredPosition = new Vector2(0, 0);
        }
        _referenceLocation = location;
    }
    /// <summary>
    /// Passed to the poster panel as its submit callback; a submit that stored no review resolves
    /// false, and a rejection flows on to the poster's Catch.
    /// </summary>
    IPromise<bool> OnSubmitReview(string text, int star, string[] imgUrls)
    {
        // With no logged-in user the review is submitted under an empty user id.
        var uid = User.Instance?.UID ?? string.Empty;
        return ReviewSystem.Instance.SubmitUserReview(_referenceLocation.GetIdentify(), uid, text, star, imgUrls).Then(r =>
        {
            // The review list reloads whether or not a review came back.
            _controller.DisplayUserReviewData(_referenceLocation);
            return r != null;
        });
    }

    public void DisplayCoverImage(ILocationReview location)
    {
        CoverImage.Open(location);
        RebuildContentSize();
    }
    public void DisplayLocationContent(ILocationReview content)
    {
        Post.Open(content);
        Contact.Open(content);
        RebuildContentSize();
    }
    public void DisplayUserReviews(ILocation location, IReviews[] reviews)
    {
        UserReviewsDisplayer.Open(reviews, review =>
        {
            OpenUserReview(location, review);
        });
        RebuildContentSize();
    }
    public void DisplayLocationRating(ILocationReview reviews)
    {
        CoverImage.Open(reviews);
        // A null review object or a null tier array both fall back to an empty array.
        StarReview.Open(reviews?.GetTierStar() ?? new ITierRating[0]);
        RebuildContentSize();
    }

    public void DisplayPostButton(bool interactable = true)
    {

        // The flag shows or hides the button's object rather than setting Button.interactable.
        if (interactable)
            PostButton.ActiveGameObject();
        else
            PostButton.DeactiveGameObject();
        RebuildContentSize();
    }

    public void DisplayQuickRate(bool interactable = true)
    {
        QuickStarRating.Interactable = interactable;
        // Open activates the bar, so SetActiveOfGameObject must come after it to hide the bar when
        // the flag is false.
        QuickStarRating.Open(0, 5);

        QuickStarRating.SetActiveOfGameObject(interactable);
        RebuildContentSize();
    }
    public void DisplayQuickRate(int star)
    {
        if (User.IsUserLogin())
        {
            QuickStarRating.Interactable = true;
            QuickStarRating.Open(star, 5);
        }
        else
        {
            DisplayQuickRate(false);
        }
        RebuildContentSize();
    }
    void OpenUserReview(ILocation location, IReviews review)
    {
        UserReviewDisplayer.Instance.Open(location, review);
    }
    public void RebuildContentSize()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.GetRectTransform());
        LayoutRebuilder.ForceRebuildLayoutImmediate(Content);
    }

    /// <summary>
    /// Reads the user's existing review first so that a quick rate keeps its text (empty when there
    /// is none) and only replaces the star count, with no images. The rating is truncated, e.g. 3.7
    /// is sent and announced as 3. The id comes from _referenceLocation, but the notification names
    /// the location parameter.
    /// </summary>
    public void PushQuickRate(ILocation location, string userID, float rating)
    {
        var uid = userID.SafeNull();
        ReviewSystem.Instance
            .GetUserReview(_referenceLocation.GetIdentify(), uid)
            .Then(review =>
            {
                return ReviewSystem.Instance.SubmitUserReview(_referenceLocation.GetIdentify(), uid, 
                    (review?.Text).SafeNull(),
                    (int)rating,
                    null);
            })
           .Then(r =>
           {
               _controller.DisplayUserReviewData(_referenceLocation);

               NotificationSystem
               .Instance
               .PushNotification("Rate location " + location.GetName() + " with " + (int)rating + " star");

               return r;
           });


    }

    public void OpenPoster()
    {
        // The poster calls OnSubmitReview on submit; its bool result decides whether the poster
        // closes.
        PosterDisplayer.Open(OnSubmitReview);
    }
    public void ShareLocationToFacebook()
    {
        // Sharing and the map link are delegated to the controller for the stored location.
        ControllerBase<LocationReviewController>.Controller.ShareLocationToFacebook(_referenceLocation);
    }
    public void OpenGoogleMapURL()
    {
        ControllerBase<LocationReviewController>.Controller.OpenGoogleMap(_referenceLocation);
    }
}
