/*
 * Loads location records once from DatabaseHandler, wraps each one as an ILocation, and serves
 * them to callers through RSG promises. Creating the singleton, or first reading LocationData,
 * starts a coroutine that sends one request, waits frame by frame for its callback, builds the
 * wrappers and then sets the static ready flag. GetLocationList and GetLocation answer from that
 * cache once it is ready; before that, they either start a download or poll until the running one
 * finishes. Reviews are fetched fresh from the database on each request and joined with the cached
 * wrapper that has the same id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.System;
using Database;
using RSG;
using SWork.Extension;
using UnityEngine;

namespace Core.System
{
    public class LocationSystem : UniqueBaseSystem<LocationSystem>
    {
        /// <summary>
        /// Stays null until it is first read or until a finished download replaces it with the
        /// generated wrappers.
        /// </summary>
        private List<ILocation> _locationData;

        /// <summary>
        /// A read while the list is null installs an empty list and calls Initialize, so an early
        /// reader gets an empty list rather than null while the first download runs.
        /// </summary>
        public List<ILocation> LocationData
        {
            get
            {
                if (_locationData == null)
                {
                    _locationData = new List<ILocation>();
                    Initialize();
                }

                return _locationData;
            }
            private set => _locationData = value;
        }

        /// <summary>
        /// Both flags are static, so the startup download happens once even if several instances
        /// are built, while _isDownloading belongs to each instance.
        /// </summary>
        static bool _isInitialize;
        static bool _isReady;
        bool _isDownloading;

        /// <summary>
        /// ILocation built from one database record; Gallery keeps the main image at index 0,
        /// followed by the record's gallery images.
        /// </summary>
        protected class LocationWarpper : ILocation
        {
            public string UID;
            public string Category;
            public MultiLanguageString Name;
            public GeoCoordinate GeoCoordinate;
            public string LocationArea = null;
            public CacheImage[] Gallery;

            public LocationWarpper()
            {
            }
            
            public string GetIdentify()
            {
                return UID;
            }

            public string GetCategory()
            {
                return Category;
            }

            public GeoCoordinate GetGeocoordinate()
            {
                return GeoCoordinate;
            }

            public string GetLocationArea() => this.LocationArea;

            public string GetName()
            {
                return Name.GetByLanguage();
            }

            /// <summary>
            /// Index 0 holds the image made from the record's ImageUrls, not the first gallery
            /// entry.
            /// </summary>
            public ITexture GetMainImage()
            {
                return Gallery.GetIndex(0);
            }
            

            public ITexture[] GetGalleryImages()
            {
                return Gallery; 
            }
        }
        
        /// <summary>
        /// Identity, name, category and coordinate come from the wrapped Location; the review and
        /// contact fields are copied by CreateLocationReview from a fresh database record.
        /// </summary>
        protected class LocationReviewWrapper : ILocationReview
        {
            public ILocation Location;
            public string Author;
            public DateTime PostTime;
            public MultiLanguageString Content;
            public string ContactDescription;
            public GeoCoordinate ContactLocation;
            public string ContactWebsite;
            public string ContactTelphone;
            public string ContactEmail;
            public IReviews[] UserReviews;
            public float AverageStar;
            public Dictionary<int, int> Tier;

            public LocationReviewWrapper()
            {
            }

            public string GetIdentify()
            {
                return Location.GetIdentify();
            }

            public string GetLocationArea()
            {
                return GetName();
            }

            public string GetName()
            {
                return Location.GetName();
            }

            public string GetCategory()
            {
                return Location.GetCategory();
            }

            public string GetAuthor() => Author;

            public DateTime GetCreatedDate()
            {
                return PostTime;
            }

            public string GetContent()
            {
                return Content.GetByLanguage();
            }

            public string GetContactDescription()
            {
                return ContactDescription;
            }

            public GeoCoordinate GetContactLocation()
            {
                return Location.GetGeocoordinate();
            }

            public string GetEmail() => ContactEmail;

            public GeoCoordinate GetGeocoordinate()
            {
                return Location.GetGeocoordinate(); ;
            }

            /// <summary>
            /// Gives the average as one rating with a quantity of one.
            /// </summary>
            public ITierRating GetRating()
            {
                return new StarRate()
                {
                    Star = AverageStar,
                    Quantity = 1,
                };
            }

            public string GetStringSubReviewCount()
            {
                return GetSubReviewCount().ToString();
            }

            /// <summary>
            /// Gives zero when UserReviews is null.
            /// </summary>
            public int GetSubReviewCount()
            {
                return GetSubReviews()?.Length ?? 0;
            }

            public IReviews[] GetSubReviews() => UserReviews;

            public string GetTelphone()
            {
                return ContactTelphone;
            }

            public string GetWebsite()
            {
                return ContactWebsite;
            }

            /// <summary>
            /// Null when Location does not implement IImageGallery.
            /// </summary>
            public ITexture GetMainImage()
            {
                return ((Location as IImageGallery)?.GetMainImage());
            }

            public ITexture[] GetGalleryImages()
            {
                return ((Location as IImageGallery)?.GetGalleryImages());
            }
            /// <summary>
            /// Reads keys 1 to 5 with the indexer, so Tier must hold all five; CreateLocationReview
            /// always adds them and uses zero for missing counts.
            /// </summary>
            public ITierRating[] GetTierStar()
            {
                return new ITierRating[]
                {
                    new StarRate(){Star = 1,Quantity = Tier[1]},
                    new StarRate(){Star = 2,Quantity = Tier[2]},
                    new StarRate(){Star = 3,Quantity = Tier[3]},
                    new StarRate(){Star = 4,Quantity = Tier[4]},
                    new StarRate(){Star = 5,Quantity = Tier[5]},
                };
            }

            struct StarRate : ITierRating
            {
                public int Quantity;
                public float Star;
                public int GetQuantity() => Quantity;
                public float GetTier() => Star;
                
            }
        }

        /// <summary>
        /// Building an instance triggers the one-time download.
        /// </summary>
        public LocationSystem()
        {
            Initialize();
        }

        /// <summary>
        /// The static flag is set before the download starts, so any later call, from the
        /// constructor or from the LocationData getter, does nothing.
        /// </summary>
        void Initialize()
        {
            if (!_isInitialize)
            {
                _isInitialize = true;
                DownloadDatabaseFromServer();
            }
        }

        /// <summary>
        /// Starts the loader that has no promise on the shared coroutine host, unless this instance
        /// is already downloading.
        /// </summary>
        private void DownloadDatabaseFromServer()
        {
            if(!_isDownloading)
                StaticCoroutine.Instance.StartCoroutine(LoadingDatabaseFromServer());
        }

        public event Action UpdateNotification; 
        /// <summary>
        /// Static access to the instance event; the setter replaces the whole delegate, so
        /// assigning a single handler drops the ones already there, while += keeps them.
        /// </summary>
        public static Action UpdateNotificationEvent
        {
            get => Instance.UpdateNotification;
            set => Instance.UpdateNotification = value;
        }

        /// <summary>
        /// There are three paths. When the data is ready, it resolves at once with a copy of the
        /// cache. When nothing is downloading, it starts a download and resolves with that result.
        /// Otherwise it polls until the running download finishes and resolves with the cache list
        /// itself rather than a copy.
        /// </summary>
        public IPromise<List<ILocation>> GetLocationList()
        {
            Promise<List<ILocation>> p = new Promise<List<ILocation>>();
            
            if (_isReady)
            {
                p.Resolve(LocationData.ToList());
            }
            else if (!_isDownloading)
            {
                DownloadLocationsFromDatabase()
                    .Then(locations => { p.Resolve(locations); });
            }
            else
            {
                var waiting = Promises.Coroutine(Wait);
                
                waiting.Then(() => p.Resolve(LocationData));
            }
            

            return p;
        }

        /// <summary>
        /// Yields one frame at a time until the static ready flag is set, then resolves p.
        /// </summary>
        IEnumerator Wait(Promise p)
        {
            Debug.Log("location data is in progress , waiting database");
            while (!IsReady())
            {
                yield return null;
            }
            Debug.Log("location database is done");
            p.Resolve();
        }

        IPromise<List<ILocation>> DownloadLocationsFromDatabase()
        {
            Promise<List<ILocation>> p = new Promise<List<ILocation>>();
            // p resolves with the list the coroutine hands its own promise.
            Promises.Coroutine<List<ILocation>>(promise => LoadingDatabaseFromServer(promise))
                .Then(locations => { p.Resolve(locations); });
            return p;
        }

        /// <summary>
        /// Resolves with the first cached location whose id equals the argument, or null when none
        /// matches.
        /// </summary>
        public IPromise<ILocation> GetLocation(string id)
        {
            return GetLocationList()
                .Then(data => data.FirstOrDefault(obj => obj.GetIdentify().Equals(id)));
        }

        public bool IsReady() => _isReady;

        /// <summary>
        /// Sends a single GetLocation request and then yields every frame until its callback fills
        /// rawLocations. The downloading flag stays true while the request is pending, so no second
        /// request goes out. After that it builds the wrappers, marks the data ready and resolves
        /// the promise with the cache.
        /// </summary>
        IEnumerator LoadingDatabaseFromServer(Promise<List<ILocation>> promise)
        {
            _isDownloading = true;
            bool downloadResult = false;
            bool downloading = false;
            List<Location> rawLocations = new List<Location>();
            while (!downloadResult)
            {
                if (!downloading)
                {
                    downloading = true;
                    DatabaseHandler.Instance.GetLocation((downloadLocation) =>
                    {
                        downloadResult = true;
                        rawLocations = downloadLocation;
                        downloading = false;
                    });

                }

                yield return null;
            }

            // The list is stored on the singleton before _isReady is set, so anyone who sees the
            // ready flag finds it filled.
            Instance.LocationData = GenerateLocationDataFromRawData(rawLocations);
            _isReady = true;
            _isDownloading = false;
            
            promise.Resolve(Instance.LocationData);
        }
        
        /// <summary>
        /// Same loading steps as the overload above, but with no promise to resolve; the startup
        /// download uses this one.
        /// </summary>
        IEnumerator LoadingDatabaseFromServer()
        {
            _isDownloading = true;
            bool downloadResult = false;
            bool downloading = false;
            List<Location> rawLocations = new List<Location>();
            while (!downloadResult)
            {
                if (!downloading)
                {
                    downloading = true;
                    DatabaseHandler.Instance.GetLocation((downloadLocation) =>
                    {
                        downloadResult = true;
                        rawLocations = downloadLocation;
                        downloading = false;
                    });

                }

                yield return null;
            }

            Instance.LocationData = GenerateLocationDataFromRawData(rawLocations);
            _isReady = true;
            _isDownloading = false;
        }

        /// <summary>
        /// Turns raw records into LocationWarpper objects in input order; a null input list gives
        /// an empty result.
        /// </summary>
        private List<ILocation> GenerateLocationDataFromRawData(List<Location> rawLocations)
        {
            List<ILocation> wrapperLocations = new List<ILocation>();

            string logdata = string.Empty;

            // An empty database gives no list at all.
            foreach (var rawData in rawLocations ?? new List<Location>())
            {
                // Example: a record with three gallery entries gets a four-slot array, with
                // images[0] from ImageUrls and images[1] to images[3] from Gallary[0] to
                // Gallary[2]. A record with no gallery gets only the main image.
                var galleryImageCount = rawData?.Gallary?.Length ?? 0;
                CacheImage[] images = new CacheImage[galleryImageCount + 1];
                images[0] = new CacheImage(rawData.ImageUrls);
                for (int i = 0; i < galleryImageCount; i++)
                {
                    images[i + 1] = new CacheImage(rawData.Gallary[i]);
                }

                var wrapper = new LocationWarpper()
                {
                    UID = rawData.UID,
                    Name = rawData.Name,
                    Category = rawData.Category.ToString(),
                    Gallery = images,
                    GeoCoordinate = rawData.Coordinate
                };

                logdata +=
                    $"{rawData.UID}\t{rawData.Name?.Th}\t{rawData.Coordinate.Latitude}\t{rawData.Coordinate.Longitude}\t{rawData.Category.ToString()}\t{rawData.Description?.Th}\t{rawData.ContactInfo?.Phone}\t{rawData.ContactInfo?.Url}\t{rawData.Gallary.GetIndex(0)}{Environment.NewLine}";

                wrapperLocations.Add(wrapper);
            }
            return wrapperLocations;
        }

        /// <summary>
        /// Delegates by id; location must not be null.
        /// </summary>
        public IPromise<ILocationReview> GetLocationReview(ILocation location)
        {
            return GetLocationReview(location.GetIdentify());
        }

        /// <summary>
        /// Asks the database again on every call instead of using the cache, and settles the
        /// promise from the callback; a null id rejects at once with no query.
        /// </summary>
        public IPromise<ILocationReview> GetLocationReview(string locationID)
        {
            Promise<ILocationReview> promise = new Promise<ILocationReview>();

            if (locationID == null)
            {
                promise.Reject(new Exception("Null location"));
                return promise;
            }



            DatabaseHandler.Instance.GetLocation(
                locations => { OnGetLocation(promise, locationID, locations , true); }); 

            return promise;
        }

        /// <summary>
        /// The database delivers no result flag here, so the caller always passes true and failure
        /// is only detected as a null list or one without that id.
        /// </summary>
        private void OnGetLocation(Promise<ILocationReview> promise, string locationID, List<Location> locations , bool result)
        {
            // Any confirms that the id exists before the lookup below.
            if (result && locations != null && locations.Any(obj => obj.UID.Equals(locationID)))
            {
                // SingleOrDefault throws when two entries share the id.
                promise.Resolve(CreateLocationReview(locations.SingleOrDefault(obj => obj.UID.Equals(locationID))));
            }
            else
            {
                // A null list and a missing id both end here with the same message.
                promise.Reject(new Exception("Server not responsed , timeout"));
            }

        }

        /// <summary>
        /// Combines fresh database fields with the cached wrapper of the same id; if the cache lacks
        /// it or is not yet loaded, the wrapper is made from the fresh fields.
        /// </summary>
        static LocationReviewWrapper CreateLocationReview(Location rawLocationData)
        {
            // Reading LocationData here may start the one-time download if the cache was never
            // touched, and in that case the fallback builds the wrapper from this record. Missing
            // ReviewPropertys give an average of zero and zero in every tier.
            return new LocationReviewWrapper()
            {
                Location = LocationSystem.Instance.LocationData.SingleOrDefault(obj => obj.GetIdentify().Equals(rawLocationData.GetUID()))
                    ?? LocationSystem.Instance.GenerateLocationDataFromRawData(new List<Location> { rawLocationData })[0],
                Author = "Admin",
                PostTime = new DateTime(2018, 10, 1),
                Content = rawLocationData.Description,
                ContactDescription = rawLocationData?.ContactInfo?.Description.SafeNull() ?? string.Empty,
                ContactWebsite = rawLocationData?.ContactInfo?.Url.SafeNull() ?? string.Empty,
                ContactLocation = rawLocationData?.Coordinate ?? default,
                ContactTelphone = rawLocationData?.ContactInfo?.Phone.SafeNull() ?? string.Empty,
                AverageStar = rawLocationData?.ReviewPropertys?.ReviewStar ?? 0,
                Tier = new Dictionary<int, int>()
                {
                    {1, rawLocationData?.ReviewPropertys?.OneStar ?? 0},
                    {2, rawLocationData?.ReviewPropertys?.TwoStar ?? 0},
                    {3, rawLocationData?.ReviewPropertys?.ThreeStar ?? 0},
                    {4, rawLocationData?.ReviewPropertys?.FourStar ?? 0},
                    {5, rawLocationData?.ReviewPropertys?.FiveStar ?? 0},
                },
                UserReviews = ReviewSystem.GenerateUserReviewsFromLocation(rawLocationData).ToArray(),
            };
        }
    }
}
