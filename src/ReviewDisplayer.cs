/*
 * Lists reviews as rows taken from a pool of ReviewObject instances. SetComments keeps only
 * reviews that have text or images and pairs each with the click callback. Open activates the list
 * and, when it is active in the hierarchy, fills one row for each kept review. It then fetches
 * each author's user data to fill in the avatar and name later. After each pass, and after each
 * author lookup, it rebuilds its layout and raises RebuildContentEvent so a parent can resize.
 * CleanupUI empties the data and deactivates every row.
 */
using DG.Tweening;
using Pool;
using RSG;
using SWork.Unity.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;


public class ReviewDisplayer : UIAbstraction
{

    /// <summary>
    /// Each wrapper is a new object per SetComments call, so reference equality tells whether a
    /// row's data is still current.
    /// </summary>
    private class ReviewButtonWrapper
    {
        public IReviews Review;
        public Action<IReviews> OnClick;
    }

    public ReviewObject Prefab;
    public Transform Content;
    public event Action RebuildContentEvent;

    /// <summary>
    /// Null until the first SetComments; after it, an array that is never null but may be empty.
    /// </summary>
    private ReviewButtonWrapper[] _reviewsData = null;

    private PoolManager<ReviewObject> _reviewObjectPool;

    protected override void OnInitialize()
    {
        base.OnInitialize();

        // CreateReviewInstance is the pool's factory for new rows.
        _reviewObjectPool = new PoolManager<ReviewObject>(CreateReviewInstance);
    }
    private ReviewObject CreateReviewInstance()
    {
        // New rows start inactive and persist across scene loads; ActiveDefaultCommentObject later
        // parents them under Content.
        ReviewObject reviewPostObject = Instantiate(Prefab);
        reviewPostObject.DeactiveGameObject();
        DontDestroyOnLoad(reviewPostObject.gameObject);
        return reviewPostObject;
    }
    private void OnEnable()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.GetRectTransform());
    }

    protected override void OnClose()
    {
        gameObject.Deactive();
        CleanupUI();
    }
    protected override void OnOpen()
    {
        base.OnOpen();

        this.ActiveGameObject();
        // If a parent is inactive, the data is stored but no rows are built until the next Open.
        if (gameObject.activeInHierarchy)
            GenerateAllReviewObjects();
    }

    private void GenerateAllReviewObjects()
    {
        // Rows are marked reusable before the pass, and Done then hands the pool
        // DeactiveCommentObject, so rows left over from a longer earlier list are deactivated.
        _reviewObjectPool.MarkAllAsReusable();

        var reviewsData = _reviewsData ?? new ReviewButtonWrapper[0];
        var promises = DisplayReviewObjects(reviewsData);

        promises
            .Then(() =>
            {
                Debug.Log("All promies generated comment -> " + reviewsData.Length + "," + _reviewObjectPool.GetObjectCount());
            })
            .Done(() =>
            {
                Debug.Log("generated comment completed , then cleanup unuse prefab");
                _reviewObjectPool.Cleanup(DeactiveCommentObject);
                LayoutRebuilder.ForceRebuildLayoutImmediate(this.GetRectTransform());
                RebuildContentEvent?.Invoke();
            });
    }

    private IPromise DisplayReviewObjects(ReviewButtonWrapper[] data)
    {
        // The returned promise is resolved at once after the loop, so the following Then and Done
        // run before any author lookup finishes.
        int count = data.Length;
        Promise all = new Promise();

        for (int i = 0; i < count; i++)
        {
            AppendReviewObject(data[i]);
            Debug.Log("Loop : " + i);
        }

        all.Resolve();

        return all;
    }
    private void AppendReviewObject(ReviewButtonWrapper reviewData)
    {
        var reviewObject = GetReviewObjectFromPool(reviewData);
        // "..." stands in for the author until the user lookup resolves.
        reviewObject.SetAuthor(string.Empty, "...");

        FetchUserData(reviewData.Review.GetAuthor())
            .Then(user =>
            {
                // A row reused for another review since the lookup began keeps its new author.
                if (!_reviewsData.Contains(reviewData))
                    return;
                reviewObject.SetAuthor(user.AvatarUrl, user.DisplayName);
            })
            .Then(() =>
            {
                // Each finished lookup rebuilds the layout again, because a name or avatar can
                // change a row's size.
                LayoutRebuilder.ForceRebuildLayoutImmediate(this.GetRectTransform());
                RebuildContentEvent?.Invoke();
            });
    }

    private ReviewObject GetReviewObjectFromPool(ReviewButtonWrapper review)
    {
        // The activation callback fills the row before it is returned.
        var poolObject = _reviewObjectPool.GetAndActivateObject(reviewobj =>
        {
            ActiveDefaultCommentObject(reviewobj, review);
        });
        return poolObject.Object;
    }
    /// <summary>
    /// Turns DatabaseHandler's callback into a promise that resolves when the callback runs;
    /// nothing rejects it.
    /// </summary>
    private IPromise<User> FetchUserData(string userID)
    {
        Promise<User> p = new Promise<User>();

        DatabaseHandler.Instance.GetUserData(userID, (user) =>
        {
            p.Resolve(user);
        });

        return p;
    }

    public void CleanupUI()
    {
        // Null comments yield an empty data array.
        SetComments(null, null);
        _reviewObjectPool.DeactiveAllObject(DeactiveCommentObject);
    }
    public void Open(IReviews[] Comments, Action<IReviews> OnReviewButtonClick)
    {
        SetComments(Comments, OnReviewButtonClick);
        Open();
    }
    public void Open(IReviews[] Comments)
    {
        SetComments(Comments, null);
        Open();
    }
    private void SetComments(IReviews[] Comments, Action<IReviews> OnReviewButtonClick)
    {
        var temp = new List<ReviewButtonWrapper>();
        // When Comments is null the comparison with a null length is false, so the loop is
        // skipped.
        for (int i = 0; i < Comments?.Length; i++)
        {
            // not append empty text comment 
            if (Comments[i].GetContent().SafeNull().Length > 0 || Comments[i].GetGalleryImages().Length > 0)
                temp.Add(new ReviewButtonWrapper()
                {
                    Review = Comments[i],
                    OnClick = OnReviewButtonClick,
                });
        }
        _reviewsData = temp.ToArray();
    }
    private void DeactiveCommentObject(ReviewObject obj)
    {
        Debug.Log("Deactive -> " + obj.name);
        obj.DeactiveGameObject();
    }
    private void ActiveDefaultCommentObject(ReviewObject obj, ReviewButtonWrapper reviewData)
    {
        // Rows are created without a parent, so they are parented here and their scale reset after
        // reparenting.
        obj.transform.SetParent(Content);
        obj.transform.localScale = Vector3.one;

        obj.SetAuthor(string.Empty, string.Empty);
        // The rating tier is cast to int; a null Review gives 0 stars.
        obj.SetRating((int)(reviewData.Review?.GetRating().GetTier() ?? 0));
        obj.SetPostTime(reviewData.Review.GetCreatedDate());
        obj.SetContent(reviewData.Review.GetContent());
        obj.SetFooterText("Read more");
        obj.SetPreviewImages(reviewData.Review.GetGalleryImages());
        // The click passes the wrapped review to OnClick; nothing happens when no callback was
        // given.
        obj.SetOnClickAction(() =>
        {
            reviewData?.OnClick?.Invoke(reviewData.Review);
        });

        // Banned reviews are drawn at 0.3 alpha; all others are set back to 1 because pooled rows
        // keep their last alpha.
        IDisabler banItem = reviewData.Review as IDisabler;
        if (banItem != null && banItem.IsBaned())
        {
            obj.SetAlpha(0.3f);
            Debug.Log("BAN comment found ! -> " + reviewData.Review.GetContent());
        }
        else
        {
            obj.SetAlpha(1f);
        }

        obj.ActiveGameObject();
    }

    /// <summary>
    /// Matches up to five newline-ended lines plus one more line within the first maxlen
    /// characters, and appends "..." when the input is longer than maxlen. E.g. a single
    /// 400-character line gives its first 300 characters plus "...".
    /// </summary>
    private string AdjustPreviewContent(string input, int maxlen = 300)
    {
        Regex regex = new Regex(@"(.*(\n)){0,5}(.*)", RegexOptions.IgnoreCase);

        var matchLength = Math.Min(input.Length, maxlen);
        var textPreview = regex.Match(input, 0, matchLength).Value;
        var notFitIndicator = input.Length > maxlen ? "..." : string.Empty;

        return textPreview + notFitIndicator;
    }

}
