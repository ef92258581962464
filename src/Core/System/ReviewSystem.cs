/*
 * Reads, submits and wraps user reviews and their comments, turning each callback from
 * DatabaseHandler into a promise or a plain callback. Submitting goes through GetUserReview first,
 * and its result picks EditReview or PushNewReview. Raw Review and Comment records become
 * ReviewWrapper objects, which are exposed as IReviews. The class keeps no state of its own
 * between calls, so each request reads the database again.
 */
using System;
using System.Collections.Generic;
using Database;
using RSG;
using SWork.Extension;
using UnityEngine;

namespace Core.System
{
    /// <summary>
    /// Reads and writes user reviews through the database handler and wraps them as IReviews.
    /// </summary>
    public class ReviewSystem : UniqueBaseSystem<ReviewSystem>
    {
        /// <summary>
        /// The promise resolves only when the database callback runs, and nothing here rejects it,
        /// so a callback that never comes leaves the promise pending.
        /// </summary>
        public IPromise<Review> GetUserReview(string locationID, string userID)
        {
            Promise<Review> p = new Promise<Review>();
            
            // With no user id the promise resolves with null rather than rejecting, which callers
            // treat as no existing review.
            if (userID == null || userID.Equals(string.Empty))
                p.Resolve(null);
            else
                DatabaseHandler.Instance.GetReview(locationID.SafeNull(), userID.SafeNull(),
                    (Review review) => { p.Resolve(review); });

            return p;
        }

        /// <summary>
        /// Looks up the user's existing review first, then edits it if found or pushes a new one,
        /// so each user keeps one review per location.
        /// </summary>
        public IPromise<Review> SubmitUserReview(string locationID,string userID, string text, int star,string[] imgUrls)
        {
            Promise<Review> p = new Promise<Review>();

            GetUserReview(locationID,userID).Then(currentUserReview =>
            {
                // The review is stamped with local DateTime.Now and built before the branch, so
                // the edit path and the push path send the same object.
                Review newReview = new Review()
                {
                    UserID = userID,
                    TimeStamp = DateTime.Now,
                    Text = text,
                    Star = star,
                    ImageUrls = imgUrls,
                };
                if (currentUserReview != null)
                {
                    // p resolves with the Review that the handler's callback returns, not with
                    // newReview itself.
                    EditReview(locationID,currentUserReview, newReview).Then(r =>
                    {
                        p.Resolve(r);
                    });
                }
                else
                {
                    PushNewReview(locationID,newReview).Then(r=>
                    {
                        p.Resolve(r);
                    });
                }

            });

            return p;
        }
        /// <summary>
        /// Wraps the handler's edit callback in a promise that has no reject path, like
        /// PushNewReview below.
        /// </summary>
        IPromise<Review> EditReview(string locationID, Review oldReview, Review newReview)
        {
            Promise<Review> p = new Promise<Review>();

            DatabaseHandler.Instance.EditReview(locationID,oldReview,newReview,(Review review) =>
            {
                p.Resolve(review);
            });

            return p;
        }
        IPromise<Review> PushNewReview(string locationID, Review newReview)
        {
            Promise<Review> p = new Promise<Review>();
            DatabaseHandler.Instance.PushReview(locationID,newReview,(Review review) => { p.Resolve(review); });

            return p;
        }

        /// <summary>
        /// Adapts the callback method below to a promise; a null raw location still resolves with
        /// an empty list, never null.
        /// </summary>
        public IPromise<List<IReviews>> GetAllUserReviews(ILocation location)
        {
            Promise<List<IReviews>> promise = new Promise<List<IReviews>>();

            GetAllUserReviewFromLocation(location, (reviews) => { promise.Resolve(reviews); } );

            return promise;

        }
        public void GetAllUserReviewFromLocation(ILocation location , Action<List<IReviews>> callback)
        {
            // GetIdentify is called on location directly, so a null location throws here before
            // any database request is made.
            DatabaseHandler.Instance.GetReviews(location.GetIdentify(),
                (rawLocation) => { callback?.Invoke(OnGetUserReviewFromLocation(rawLocation));});
        }

        /// <summary>
        /// A null location yields an empty list instead of null.
        /// </summary>
        List<IReviews> OnGetUserReviewFromLocation(Location rawLocation)
        {
            if (rawLocation != null)
            {
              return  GenerateUserReviewsFromLocation(rawLocation);
            }
            return new List<IReviews>();
        }

        /// <summary>
        /// The isSuccess flag is ignored, so a failed read is passed to GenerateComment like any
        /// other result and yields whatever list it builds from it.
        /// </summary>
        public void GetCommentFromUserReview(ILocation location, IReviews review, Action<List<IReviews>> onGetData)
        {
            // Only the first entry of the result is used when building the comments.
            DatabaseHandler.Instance.GetComment(location.GetIdentify(),review.GetIdentify(),
                (result, isSuccess) => onGetData?.Invoke(GenerateComment(result.GetIndex(0))));
        }


        /// <summary>
        /// Static so LocationSystem can reuse it; a null location or review list gives an empty
        /// list.
        /// </summary>
        public static List<IReviews> GenerateUserReviewsFromLocation(Location rawLocation)
        {
            List<IReviews> wrapperReviews = new List<IReviews>();

            // A null location or a null Reviews list both give an empty sequence, so the loop
            // simply runs zero times.
            var rawReviews = (rawLocation?.Reviews ?? new List<Review>());
            foreach (var rawData in rawReviews)
            {
                    // Topic is set empty, so GetName on these wrappers returns an empty string;
                    // the image urls become the gallery, and GetMainImage reads its first entry.
                    ReviewWrapper reviewWrapper = new ReviewWrapper()
                    {
                        ID = rawData.UID,
                        Author = rawData.UserID,
                        Content = rawData.Text,
                        DateTime = rawData.TimeStamp,
                        Topic = string.Empty,
                        Star = rawData.Star,
                        Gallery = CacheImageExtension.CreateCacheImages(rawData.ImageUrls)
                    };

                    wrapperReviews.Add(reviewWrapper);
            }

            return wrapperReviews;
        }

        List<IReviews> GenerateComment(Location location)
        {
            List<IReviews> wrapperReviews = new List<IReviews>();

            // Comments are read from the first review of the returned location only.
            var comments = (location?.Reviews.GetIndex(0)?.Comments ?? new List<Comment>());
            foreach (var rawData in comments)
            {
                // Comments carry no rating, so Star is 0 and Gallery is null, which overrides the
                // field's empty-array default; GetGalleryImages then returns null for comments,
                // and the IsBan flag is exposed through IsDisable.
                ReviewWrapper reviewWrapper = new ReviewWrapper()
                {
                    ID = rawData.UID,
                    Author = rawData.UserID,
                    Content = rawData.Text,
                    DateTime = rawData.TimeStamp,
                    Topic = string.Empty,
                    Star = 0,
                    Gallery = null,
                    IsBaned = rawData.IsBan
                };

                wrapperReviews.Add(reviewWrapper);

            }
            return wrapperReviews;

        }

        class ReviewWrapper : IReviews, IDisabler
        {
            public string Topic;
            public float Star;
            public string Author;
            public string Content;
            public string ID;
            public DateTime DateTime;
            public bool IsBaned;

            /// <summary>
            /// This empty array is the default only when an initializer leaves Gallery unset; both
            /// builders above set it explicitly.
            /// </summary>
            public CacheImage[] Gallery = new CacheImage[0]; 

            public string GetAuthor()
            {
                return Author;
            }

            public string GetContent()
            {
                return Content;
            }

            public DateTime GetCreatedDate()
            {
                return DateTime;
            }

            public ITexture[] GetGalleryImages()
            {
                return Gallery;
            }

            public string GetIdentify()
            {
                return ID;
            }

            public ITexture GetMainImage()
            {
                return Gallery.GetIndex(0);
            }

            public string GetName()
            {
                return Topic;
            }

            /// <summary>
            /// The quantity is fixed by StarRate, so a review with Star 4 reports tier 4 with
            /// quantity 1.
            /// </summary>
            public ITierRating GetRating()
            {
                return new StarRate() { Star = Star };
            }

            public string GetStringSubReviewCount()
            {
                return "Read more";
            }

            /// <summary>
            /// A fixed count of 1 paired with the "Read more" label, while GetSubReviews is always
            /// empty.
            /// </summary>
            public int GetSubReviewCount()
            {
                return 1;
            }

            public IReviews[] GetSubReviews()
            {
                return new IReviews[0];
            }

            public bool IsDisable()
            {
                return IsBaned;
            }

            public void SetDisable(bool isDisable)
            {
            }
        }

        /// <summary>
        /// Describes one review's own rating rather than a tally, which is why GetQuantity always
        /// returns 1; a comment wrapper with Star 0 gives tier 0, quantity 1.
        /// </summary>
        struct StarRate : ITierRating
        {
            public float Star;
            public int GetQuantity() => 1;
            public float GetTier() => Star;

        }


    }
}
