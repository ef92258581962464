/*
 * Reads and writes locations, reviews, comments and user profiles in the Firebase Realtime
 * Database, uploads images to Firebase Storage, and signs users out, all through one lazily
 * created shared instance. Each public call starts an async task and hands it to a WaitTask
 * coroutine on StaticCoroutine.Instance, which waits, logs any fault and then calls back. Some
 * callbacks get the task's own result, while others read fields the task filled in (_status,
 * _message, _user, _location, _isSuccess) and so see what the last task stored. Review writes keep
 * the star totals under locations/{id}/reviewproperty in step, and static Parse methods turn raw
 * JSON snapshots into model objects.
 */
using Firebase.Auth;
using Firebase.Database;
using Firebase.Storage;
using Facebook.Unity;
using Firebase;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

public class DatabaseHandler
{

    /// <summary>
    /// The one shared handler, created on the first read of Instance; every caller gets the same
    /// fields below.
    /// </summary>
    private static DatabaseHandler _instance;
    /// <summary>
    /// Reassigned to a fresh path at the start of every task, so it only ever holds the path the
    /// most recent task addressed.
    /// </summary>
    private DatabaseReference databaseRef;
    private FirebaseStorage firebaseStorage;
    private StorageReference storageRef;
    /// <summary>
    /// Base bucket URL that each upload resolves with GetReferenceFromUrl before appending a folder
    /// and a generated file name.
    /// </summary>
    private const string FullUrl = "gs://YOUR_FIREBASE_PROJECT.appspot.com";
    private DataSnapshot dataSnapshot;
    /// <summary>
    /// Filled from _status, _message and _user by the WaitTask(Task) overload, not from the task's
    /// return value.
    /// </summary>
    public delegate void RespondCallback(string status, string message, User user);

    /// <summary>
    /// Status and message are written by GetUserDataTask, PushUserDataTask, EditUserTaskAsync and
    /// PushFile, and are read back only through RespondCallback.
    /// </summary>
    private string _status;
    private string _message;
    /// <summary>
    /// Result list for the list-style callbacks; starters reset it to an empty list before
    /// launching a task, and the task then appends to it or replaces it.
    /// </summary>
    private List<Location> _location;
    private Review _review;
    private Comment _comment;
    private User _user;
    /// <summary>
    /// Stored when a call starts and invoked when its task ends; a later call that stores a new
    /// callback replaces the earlier one.
    /// </summary>
    private RespondCallback _callback;
    /// <summary>
    /// The callback that WaitTaskData invokes with _location and _isSuccess.
    /// </summary>
    private Action<List<Location>, bool> _callbackListLocation;
    /// <summary>
    /// Success flag shared by all tasks; starters clear it, and each task sets it to true only
    /// after its reads or writes have gone through.
    /// </summary>
    private bool _isSuccess { get; set; }

    #region get Instance
    public static DatabaseHandler Instance
    {
        get
        {
            // Lazy creation on first access; later reads return the same object.
            if (_instance == null)
            {
                _instance = new DatabaseHandler();
            }

            return _instance;
        }
    }
    #endregion


    #region Warting for Task with different input
    /// <summary>
    /// After the task ends, whether it succeeded or faulted, the stored RespondCallback receives
    /// whatever _status, _message and _user hold at that moment.
    /// </summary>
    private IEnumerator WaitTask(Task task)
    {

        var waiter = new WaitForAction(task);
        yield return waiter;

        // Task.Exception is an AggregateException, so InnerException gives the first exception the
        // task actually threw.
        if (waiter.Task.IsFaulted)
            Debug.LogException(waiter.Task.Exception.InnerException);
        else
            Debug.Log("Complete task");

        // With no callback stored, the task's outcome is visible only through the shared fields.
        if (_callback == null)
            yield break;
        _callback(_status, _message, _user);
    }

    /// <summary>
    /// Hands the callback _isSuccess, which reflects only what the task had set before it finished
    /// or threw; the delete and ban calls use this form.
    /// </summary>
    private IEnumerator WaitTask(Task task, Action<bool> callback)
    {

        var waiter = new WaitForAction(task);
        yield return waiter;

        if (waiter.Task.IsFaulted)
            Debug.LogException(waiter.Task.Exception.InnerException);
        else
            Debug.Log("Complete task");

        callback?.Invoke(_isSuccess);

    }

    /// <summary>
    /// Passes _user and _isSuccess instead of the task's return value; EditUserTaskAsync sets _user
    /// only after its database write succeeds.
    /// </summary>
    private IEnumerator WaitTask(Task task, Action<User, bool> callback)
    {

        var waiter = new WaitForAction(task);
        yield return waiter;

        if (waiter.Task.IsFaulted)
            Debug.LogException(waiter.Task.Exception.InnerException);
        else
            Debug.Log("Complete task");

        callback?.Invoke(_user, _isSuccess);

    }

    /// <summary>
    /// The task's own return value is ignored here, which is why tasks that return nothing, such as
    /// GetCommentAsyncTask and EditCommentAsyncTask, still deliver their result through _location.
    /// </summary>
    private IEnumerator WaitTaskData(Task task)
    {

        var waiter = new WaitForAction(task);
        yield return waiter;

        if (waiter.Task.IsFaulted)
            Debug.LogException(waiter.Task.Exception.InnerException);
        else
            Debug.Log("Complete task");

        if (_callbackListLocation == null)
            yield break;
        _callbackListLocation(_location, _isSuccess);
    }

    /// <summary>
    /// onGetResult receives task.Result directly, so a task that returned null hands null to the
    /// caller; a faulted task hands on the default value.
    /// </summary>
    private IEnumerator WaitTask<T>(Task<T> task, Action<T> onGetResult)
    {

        var waiter = new WaitForAction(task);
        yield return waiter;

        // Unlike the other overloads, this one reads no shared field, so its result cannot be
        // overwritten by another call that runs at the same time.
        if (waiter.Task.IsFaulted)
        {
            Debug.LogException(waiter.Task.Exception.InnerException);
        }

        onGetResult?.Invoke(waiter.Task.IsFaulted ? default : task.Result);
    }
    #endregion


    #region GetData
    /// <summary>
    /// The callback receives the task's return value: the parsed user, or null when users/{uid}
    /// holds nothing.
    /// </summary>
    public void GetUserData(string uid, Action<User> doAfterFinish)
    {
        StaticCoroutine.Instance.StartCoroutine(
            WaitTask(GetUserDataTask(uid), (result) =>
            {

                doAfterFinish?.Invoke(result);
                return;

            }));
    }

    /// <summary>
    /// The result comes back through the shared fields; when the node is absent, _status is
    /// "DataNull" and _user keeps whatever an earlier call left in it.
    /// </summary>
    public void GetUserData(string uid, RespondCallback callback)
    {

        _callback = callback;

        StaticCoroutine.Instance.StartCoroutine(WaitTask(

            GetUserDataTask(uid)));


    }


    /// <summary>
    /// Reads users/{uid} once and parses it with ParseUser, recording status, message and user in
    /// the shared fields as well as returning the user.
    /// </summary>
    public async Task<User> GetUserDataTask(string uid)
    {


        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

        databaseRef = databaseRef.Child("users").Child(uid);

        dataSnapshot = await databaseRef.GetValueAsync();


        // A Value of null means nothing is stored at the path.
        if (dataSnapshot != null && dataSnapshot.Value != null)
        {
            var jsonValue = dataSnapshot.GetRawJsonValue();

            var user = ParseUser(JObject.Parse(jsonValue));
            // The UID is taken from the path key, so the returned user matches the node read
            // whatever its own uid field held.
            user.UID = uid;
            _status = "Success";
            _message = "Get User Data : " + user.Email;
            _user = new User();
            _user = user;
            return user;
        }


        // No data gives status "DataNull", an empty message and a null return, while _user is left
        // unchanged.
        _status = "DataNull";
        _message = string.Empty;

        return null;

    }

    /// <summary>
    /// When the read finds nothing, the task leaves _location as the empty list set here, so the
    /// callback receives an empty list and false.
    /// </summary>
    public void GetLocation(Action<List<Location>, bool> callback)
    {
        _isSuccess = false;
        _callbackListLocation = callback;

        // Must be reset before the task starts because the callback reads _location, not the
        // task's return value.
        _location = new List<Location>();

        StaticCoroutine.Instance.StartCoroutine(WaitTaskData(
            GetLocationAsyncTask()));
    }

    /// <summary>
    /// Receives the task's return value directly, which is null rather than an empty list when the
    /// locations node is absent.
    /// </summary>
    public void GetLocation(Action<List<Location>> callback)
    {
        _isSuccess = false;
        _location = new List<Location>();

        StaticCoroutine.Instance.StartCoroutine(

            WaitTask(GetLocationAsyncTask(), result =>
            {

                callback?.Invoke(result);

            }));

    }

    /// <summary>
    /// Reads the whole locations node; each child key becomes a Location UID in ParseLocations.
    /// </summary>
    private async Task<List<Location>> GetLocationAsyncTask()
    {


        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

        databaseRef = databaseRef.Child("locations");

        dataSnapshot = await databaseRef.GetValueAsync();


        if (dataSnapshot != null && dataSnapshot.Value != null)
        {
            _isSuccess = true;
            var jsonValue = dataSnapshot.GetRawJsonValue();
            var locations = new List<Location>();
            // ParseLocations skips children that fail to parse, so the list may be shorter than
            // the number of stored locations.
            locations = (ParseLocations(JObject.Parse(jsonValue)));
            _location = locations;
            return locations;
        }

        _isSuccess = false;

        return null;

    }

    /// <summary>
    /// On success _location holds one Location, with only UID and Reviews filled; on failure it
    /// stays empty.
    /// </summary>
    public void GetReviews(string locationID, Action<List<Location>, bool> callback)
    {
        _isSuccess = false;
        _callbackListLocation = callback;

        _location = new List<Location>();
        StaticCoroutine.Instance.StartCoroutine(
            WaitTaskData(GetReviewsAsyncTack(locationID)));
    }

    /// <summary>
    /// The callback receives the returned Location or null; locationID is not checked before it is
    /// used as a path key.
    /// </summary>
    public void GetReviews(string locationID, Action<Location> callback)
    {
        _isSuccess = false;
        _location = new List<Location>();
        StaticCoroutine.Instance.StartCoroutine(

            WaitTask(GetReviewsAsyncTack(locationID), (Location location) =>
            {
                callback?.Invoke(location);

            }));
    }

    /// <summary>
    /// The callback receives null for empty ids or an absent node, otherwise whatever ParseReview
    /// built, which can be only partly filled if parsing stopped early.
    /// </summary>
    public void GetReview(string locationID, string userID, Action<Review> callback)
    {
        _isSuccess = false;
        StaticCoroutine.Instance.StartCoroutine(
            WaitTask(GetUserReviewAsyncTack(locationID, userID), callback));
    }


    /// <summary>
    /// Reviews are stored at reviews/{locationID}/{userID}, so this reads the single review a given
    /// user wrote for a location.
    /// </summary>
    private async Task<Review> GetUserReviewAsyncTack(string locationID, string userID)
    {
        // Null or empty ids return null before any database access, and _isSuccess keeps the false
        // value the caller set.
        if (locationID == null || locationID == string.Empty
            || userID == string.Empty || userID == null)
        {
            return null;
        }


        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

        databaseRef = databaseRef.Child("reviews").Child(locationID).Child(userID);

        dataSnapshot = await databaseRef.GetValueAsync();



        if (dataSnapshot != null && dataSnapshot.Value != null)
        {
            _isSuccess = true;
            var jsonValue = dataSnapshot.GetRawJsonValue();
            Debug.Log("GetUserReviewAsyncTack : Get json => " + jsonValue);
            // Guards against an empty raw value even though the snapshot Value was not null.
            if (jsonValue == null || jsonValue.Equals(string.Empty))
            {

                Debug.Log("GetUserReviewAsyncTack : no data to parse");

                return null;
            }
            var review = ParseReview(JToken.Parse(StringHelper.SafeNull(jsonValue)));
            Debug.Log($"GetUserReviewAsyncTack : database review [{locationID}],[{userID}] is null = ?" + (review == null) );


            return review;
        }

        _isSuccess = false;

        return null;

    }

    /// <summary>
    /// Wraps every review under reviews/{locationID} in a new Location and also appends it to
    /// _location for the list-style callback.
    /// </summary>
    private async Task<Location> GetReviewsAsyncTack(string locationID)
    {

        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

        databaseRef = databaseRef.Child("reviews").Child(locationID);

        dataSnapshot = await databaseRef.GetValueAsync();



        if (dataSnapshot != null && dataSnapshot.Value != null)
        {
            _isSuccess = true;
            var jsonValue = dataSnapshot.GetRawJsonValue();
            var reviews = new List<Review>();
            reviews = ParseReviews(JObject.Parse(jsonValue));
            var location = new Location();
            location.UID = locationID;
            location.Reviews = reviews;
            // Appends instead of replacing, so both GetReviews overloads reset _location first;
            // otherwise results from earlier calls would stay in the list.
            _location.Add(location);

            return location;
        }
        _isSuccess = false;

        return null;

    }


    /// <summary>
    /// On success the callback's list holds one Location with one Review whose Comments are the
    /// parsed comments.
    /// </summary>
    public void GetComment(string locationID, string reviewID , System.Action<List<Location>, bool> callback)
    {

        _isSuccess = false;
        _callbackListLocation = callback;
        _location = new List<Location>();

        StaticCoroutine.Instance.StartCoroutine(WaitTaskData(
            
            GetCommentAsyncTask(locationID , reviewID)));

    }

    /// <summary>
    /// Returns nothing; the result reaches the caller only through _location and _isSuccess, read
    /// by WaitTaskData.
    /// </summary>
    private async Task GetCommentAsyncTask(string locationID , string reviewID)
    {

        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

        databaseRef = databaseRef.Child("comments").Child(locationID).Child(reviewID);

        dataSnapshot = await databaseRef.GetValueAsync();


        // When no comments exist the list stays empty and _isSuccess is false, so an empty thread
        // and a failed read look the same to the callback.
        if (dataSnapshot != null && dataSnapshot.Value != null)
        {
            _isSuccess = true;
            var jsonValue = dataSnapshot.GetRawJsonValue();
            var location = new Location();
            location.UID = locationID;
            var review = new Review();
            review.UID = reviewID;
            var comments = new List<Comment>();
            comments = ParseComment(JObject.Parse(jsonValue));
            review.Comments = comments;
            location.Reviews = new List<Review>();
            location.Reviews.Add(review);
            _location.Add(location);
        }
        else
        {
            Debug.Log("fail");
            _isSuccess = false;
        }
    }

    /// <summary>
    /// Throws when locations/{id}/reviewproperty is absent. Pushing, editing or deleting a review
    /// therefore needs that node to exist first; PushLocationAsyncTask writes a zeroed one with each
    /// new site, and SetDefaultDBTask zeroes it again.
    /// </summary>
    private async Task<ReviewProperty> GetReviewProperty(string locationID)
    {

        var res = new ReviewProperty();

        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

        databaseRef = databaseRef.Child("locations").Child(locationID).Child("reviewproperty");

        dataSnapshot = await databaseRef.GetValueAsync();

        if (dataSnapshot.Value != null && dataSnapshot != null)
        {
            var jsonValue = dataSnapshot.GetRawJsonValue();
            res = ParseReviewProperty(JObject.Parse(jsonValue));
            Debug.Log(res.ReviewCount);
        }
        else
        {
            throw new Exception("Get Review Property fail");
        }

        return res;
    }

    #endregion

    #region PUSH DATA

    public void PushUserData(User user, bool includeProfileImg, RespondCallback callback)
    {
        _callback = callback;
    }

    /// <summary>
    /// Writes the user record at users/{User.Instance.UID}, uploading a profile image first when a
    /// path is given, and then makes the written user the current User.Instance. Errors are logged
    /// and rethrown, so the caller's awaiting code sees them.
    /// </summary>
    public async Task PushUserDataTask(User user, 
        string pathProfileImg
        )
    {

        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

        // The key comes from User.Instance, not from the user argument, so a signed-in
        // User.Instance must exist before this call.
        databaseRef = FirebaseDatabase.DefaultInstance.GetReference("users").Child(User.Instance.UID);

        Uri url = null;

        Debug.Log(pathProfileImg);
        // A null path skips the upload and keeps the user's AvatarUrl as passed.
        if (pathProfileImg != null)
        {
            firebaseStorage = FirebaseStorage.DefaultInstance;
            storageRef = firebaseStorage.GetReferenceFromUrl(FullUrl);

            // A new Guid per upload gives every image its own storage name.
            var uuid = Guid.NewGuid();

            // Base64 of the 16 Guid bytes is 24 characters ending in "=="; '/' would split the
            // name into folders, so it becomes '_' and '+' becomes '-'.
            var guid = Convert.ToBase64String(uuid.ToByteArray())
                                .Replace('/', '_')
                                .Replace('+', '-');


            // Keeps the source extension: "pic.png" yields a name ending ".png", and a path with
            // no extension yields none.
            storageRef = storageRef.Child("images")
                                   .Child(guid + Path.GetExtension(pathProfileImg));


            pathProfileImg = GeneratePathByPlatform(pathProfileImg);

            try
            {
                url = await PushFile(storageRef, pathProfileImg);
            }
            catch (System.Exception exception)
            {

                Debug.Log(exception);

                // A failed image upload throws before the user record is written, so a profile
                // never points at a missing image.
                throw;

            }

            // The avatar is replaced only once a download URL has come back.
            if (url != null)
            {
                user.AvatarUrl = url.ToString();
            }

        }

        try
        {
            // The record is replaced as a whole by the JSON from user.ToJson.
            await databaseRef.SetRawJsonValueAsync(user.ToJson().ToString());
        }
        catch (System.Exception exception)
        {
            _status = "Error";

            _message = "Fail to upload user data to server";

            Debug.Log(exception);

            throw;
        }

        // User.Instance changes only after the write succeeds, so a failed write leaves the
        // previous user in place.
        User.Instance = user;

        _status = "Success";

        _message = "!!!";

    }

    /// <summary>
    /// _review must be set before the task starts because the task writes the new key into
    /// _review.UID.
    /// </summary>
    public void PushReview(string locationID, Review review, Action<List<Location>, bool> callback)
    {

        _review = review;
        _isSuccess = false;
        _callbackListLocation = callback;
        StaticCoroutine.Instance.StartCoroutine(WaitTaskData(
            PushReviewAsyncTask(locationID, review)));
    }

    /// <summary>
    /// The callback receives the first review of the first returned location, the review just
    /// written or edited.
    /// </summary>
    public void PushReview(string locationID, Review review, Action<Review> callback)
    {

        _review = review;
        _isSuccess = false;
        StaticCoroutine.Instance.StartCoroutine(


            WaitTask(PushReviewAsyncTask(locationID, review), result =>
            {

                // The ?. stops at a null location so that Reviews is not read from null when the
                // task returned null.
                callback?.Invoke(ListExtension.GetIndex(ListExtension.GetIndex(result, 0)?.Reviews, 0));

            }));
    }

    /// <summary>
    /// A user's existing review for the location is edited rather than duplicated; otherwise images
    /// are uploaded, the review is written and the star totals are updated. Success returns one
    /// Location holding the new totals and the review; any failure returns null with _isSuccess
    /// false, and steps already completed, such as uploaded images or a written review, stay in
    /// place.
    /// </summary>
    private async Task<List<Location>> PushReviewAsyncTask(string locationID, Review review)
    {

        var reviewProperty = new ReviewProperty();

        // Looks up the review stored under the author's user id; if one exists,
        // EditReviewAsyncTask handles the old and new stars in the totals.
        var reviewOld = await GetUserReviewAsyncTack(locationID, review.UserID);
        if (reviewOld != null)
            return await EditReviewAsyncTask(locationID, reviewOld, review);

        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

        // The review path is keyed by the author's user id rather than Push(), so each user holds
        // at most one review per location. Posting again edits the earlier review (above), so the
        // totals count it once.
        databaseRef = databaseRef.Child("reviews").Child(locationID).Child(review.UserID);

        firebaseStorage = FirebaseStorage.DefaultInstance;

        storageRef = firebaseStorage.GetReferenceFromUrl(FullUrl);


        // The path ends with review.UserID, so the key recorded as the review's UID is the
        // author's user id.
        var newKey = databaseRef.Key;
        // Each ImageUrls entry arrives as a local file path and is overwritten in place with its
        // download URL, so the caller's array changes too.
        if (review.ImageUrls != null)
        {
            for (int i = 0; i < review.ImageUrls.Length; i++)
            {


                var uuid = Guid.NewGuid();

                var guid = Convert.ToBase64String(uuid.ToByteArray())
                                    .Replace('/', '_')
                                    .Replace('+', '-');


                // Review images go under the reviews folder with a generated name and the file's
                // own extension.
                storageRef = firebaseStorage.GetReferenceFromUrl(FullUrl).Child("reviews")
                                       .Child(guid + Path.GetExtension(review.ImageUrls[i]));


                var externalpath = GeneratePathByPlatform(review.ImageUrls[i]);
                Debug.Log(externalpath);


                Uri url;

                try
                {
                    url = await PushFile(storageRef, externalpath);
                }
                catch (System.Exception exception)
                {

                    Debug.Log(exception);


                    // An upload failure aborts before the review is written; images uploaded
                    // earlier in the loop remain in storage.
                    _isSuccess = false;

                    return null;

                }

                review.ImageUrls[i] = url.ToString();
            }
        }

        try
        {
            await databaseRef.SetRawJsonValueAsync(review.ToJson().ToString());
        }
        catch (System.Exception exception)
        {
            _isSuccess = false;
            Debug.Log(exception);

            return null;
        }

        // _review is the same object PushReview stored, so the caller's review gets the key as its
        // UID.
        _review.UID = newKey;


        try
        {
            // Adds this review's star to the location totals; a failure here comes after the
            // review node was already written.
            reviewProperty = await UpdateReviewProperty(locationID ,review.Star);
        }
        catch (System.Exception exception)
        {

            Debug.Log(exception);

            _isSuccess = false;

            return null;

        }
        Debug.Log(locationID);
        Debug.Log(_review.UID);

        // This Location carries the new totals and the review but no UID.
        var location = new Location();
        location.ReviewPropertys = reviewProperty;
        location.Reviews = new List<Review>();
        location.Reviews.Add(_review);

        _location = new List<Location>();
        _location.Add(location);

        _isSuccess = true;

        return _location;
    }



    /// <summary>
    /// _comment must be set first because the task copies the new push key into _comment.UID.
    /// </summary>
    public void PushComment(string locationID, string reviewID, Comment comment, Action<List<Location>, bool> callback)
    {
        _comment = comment;
        _isSuccess = false;
        _callbackListLocation = callback;
        StaticCoroutine.Instance.StartCoroutine(WaitTaskData(
            PushCommentAsyncTask(locationID, reviewID, comment)));

    }

    /// <summary>
    /// The callback receives the task's list directly, or null when the write failed.
    /// </summary>
    public void PushComment(string locationID, string reviewID, Comment comment, Action<List<Location>> callback)
    {
        _comment = comment;
        _isSuccess = false;
        StaticCoroutine.Instance.StartCoroutine(

            WaitTask(PushCommentAsyncTask(locationID, reviewID, comment), callback
                    ));
    }

    /// <summary>
    /// Adds a comment under comments/{locationID}/{reviewID} with a Push() key and returns one
    /// Location containing one Review that holds only the new comment.
    /// </summary>
    public async Task<List<Location>> PushCommentAsyncTask(string locationID, string reviewID, Comment comment)
    {

        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

        // Push() creates a new unique child key on the client before anything is written.
        databaseRef = databaseRef.Child("comments").Child(locationID).Child(reviewID).Push();


        var newKey = databaseRef.Key;


        try
        {
            await databaseRef.SetRawJsonValueAsync(comment.ToJson().ToString());
        }
        catch (System.Exception exception)
        {
            _isSuccess = false;
            Debug.Log(exception);

            return null;
        }

        // Relies on _comment already being this comment, which PushComment sets before starting
        // the task.
        _comment.UID = newKey;
        var location = new Location();
        var review = new Review();
        review.UID = reviewID;
        location.UID = locationID;
        review.Comments = new List<Comment>();
        review.Comments.Add(_comment);
        location.Reviews = new List<Review>();
        location.Reviews.Add(review);
        _location = new List<Location>();
        _location.Add(location);


        _isSuccess = true;

        return _location;

    }



    #endregion PUSH DATA

    #region Location
    /// <summary>
    /// Builds a Location from plain text and writes it as a new site without reporting back; the
    /// outcome is only logged.
    /// </summary>
    public void PushLocation(string name, string description, string imgurllocation, double range, double lat, double longt
         , Category cat)
    {

        Location location = new Location();
        location.Category = cat;
        // The English and Chinese entries are the given text plus a suffix: "Park" becomes En
        // "ParkEN", Cn "ParkCN" and Th "Park".
        location.Name = new MultiLanguageString() { Cn = name + "CN", En = name + "EN", Th = name };
        location.Description = new MultiLanguageString() { Cn = description + "CN", En = description + "EN", Th = description };
        location.ImageUrls = imgurllocation;
        // Contact fields are filled with single spaces.
        location.ContactInfo = new Contact(" ", " ", " ");
        location.Range = range;
        location.Coordinate = new GeoCoordinate(lat, longt);

        // The one-argument lambda selects the WaitTask overload that takes Action<bool>, and it
        // discards the flag.
        StaticCoroutine.Instance.StartCoroutine(WaitTask(
            PushLocationAsyncTask(location), _ => { }));

    }

    /// <summary>
    /// Adds a location under a new Push() key and then writes zeroed review totals beneath it.
    /// </summary>
    public async Task PushLocationAsyncTask(Location location)
    {

        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

        databaseRef = databaseRef.Child("locations").Push();
        await databaseRef.SetRawJsonValueAsync(location.ToJson().ToString());
        // Must come after the location write: SetRawJsonValueAsync replaces the whole node, so
        // writing the location second would replace this child with whatever location.ToJson
        // contains.
        await databaseRef.Child("reviewproperty").SetRawJsonValueAsync(new ReviewProperty().ToJson().ToString());
    }
    #endregion

    #region Calculation Helpers
    /// <summary>
    /// Returns a new ReviewProperty with one star added; the input object is not changed. From
    /// count 2, sum 7 and a 4-star review, the result is count 3, sum 11, FourStar + 1 and
    /// ReviewStar 11 / 3 ≈ 3.67.
    /// </summary>
    private ReviewProperty CalReviewProperty(ReviewProperty rep , int star)
    {

        var res = new ReviewProperty();
        res.ReviewCount = rep.ReviewCount + 1;
        res.ReviewSum = rep.ReviewSum + star;
        res.FiveStar = rep.FiveStar;
        res.FourStar = rep.FourStar;
        res.ThreeStar = rep.ThreeStar;
        res.TwoStar = rep.TwoStar;
        res.OneStar = rep.OneStar;


        // A star outside 1 to 5 still raises the count and the sum but goes into no bucket.
        switch (star)
        {
            case 5:
                res.FiveStar++;
                break;

            case 4:
                res.FourStar++;
                break;

            case 3:
                res.ThreeStar++;
                break;

            case 2:
                res.TwoStar++;
                break;
            case 1:
                res.OneStar++;
                break;

            default:
                break;
        }

        // With no earlier reviews the average is just the new star, the same as sum / count for a
        // count of one.
        if (rep.ReviewCount == 0)
        {
            res.ReviewStar = star;
        }
        else
        {
            // The float cast makes this real division: sum 11 over count 3 gives about 3.67, not
            // 3.
            res.ReviewStar = (float)res.ReviewSum / res.ReviewCount;
        }

        return res;
    }

    /// <summary>
    /// Reads the current totals, adds one star with CalReviewProperty and writes the whole
    /// reviewproperty node back, returning the values written.
    /// </summary>
    private async Task<ReviewProperty> UpdateReviewProperty(string locationID, int star)
    {

        var rep = new ReviewProperty();
        try
        {
            rep = await GetReviewProperty(locationID);
        }
        catch (Exception e)
        {

            throw e;

        }

        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

        databaseRef = databaseRef.Child("locations").Child(locationID).Child("reviewproperty");

        // The totals read above must exist, since GetReviewProperty throws when the node is absent
        // and that exception is rethrown.
        var updatedProperty = CalReviewProperty(rep, star);

        try
        {

            await databaseRef.SetRawJsonValueAsync(updatedProperty.ToJson().ToString());
        }
        catch (Exception e)
        {

            throw new Exception("Update Review Property Fail : " + e);
        }

        return updatedProperty;
    }

    #endregion

    #region Files
    /// <summary>
    /// Uploads a local file and then asks for its download URL; either failure sets _status and
    /// _message, logs the original exception and throws a new one carrying only the message.
    /// </summary>
    public async Task<Uri> PushFile(StorageReference stRef, string pathFile)
    {

        try
        {
            await stRef.PutFileAsync(pathFile);
        }
        catch (Exception e)
        {

            _status = "Error";

            _message = "Fail to upload to server";
            Debug.LogException(e);

            // The new exception replaces the storage exception, so callers see only this message.
            throw new Exception(_message);
        }

        Uri url;


        try
        {
            url = await stRef.GetDownloadUrlAsync();
        }
        catch (Exception e)
        {

            _status = "Error";

            _message = "Fail to Get path from server";

            Debug.LogException(e);

            throw new Exception(_message);
        }

        return url;

    }

    private string GeneratePathByPlatform(string path)
    {
        return "file://" + path;
    }
    #endregion

    #region Delete data
    /// <summary>
    /// The callback receives _isSuccess once the deletion and the totals update have ended.
    /// </summary>
    public void DeleteReview(string locationID, Review review, Action<bool> callback)
    {

        StaticCoroutine.Instance.StartCoroutine(WaitTask(DeleteReviewTaskAsync(locationID, review), callback));
    }

    /// <summary>
    /// Removes reviews/{locationID}/{review.UID} and takes review.Star off the location totals, so
    /// the passed review's Star must match the stored one.
    /// </summary>
    private async Task DeleteReviewTaskAsync(string locationID, Review review)
    {

        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

        databaseRef = databaseRef.Child("reviews").Child(locationID).Child(review.UID);

        try
        {
            await databaseRef.RemoveValueAsync();
            // Set as soon as the node is removed, so a later failure in the totals update still
            // leaves the flag true.
            _isSuccess = true;
        }
        catch (Exception e)
        {
            _isSuccess = false;
            throw new Exception("Delete Error :" + e);

        }

        var rep = new ReviewProperty();

        rep = await GetReviewProperty(locationID);

        // From count 3, sum 11, deleting a 4-star review gives FourStar - 1, sum 7, count 2 and
        // ReviewStar 3.5.
        switch (review.Star)
        {
            case 5:
                rep.FiveStar--;
                rep.ReviewSum -= 5;
                break;

            case 4:
                rep.FourStar--;
                rep.ReviewSum -= 4;
                break;

            case 3:
                rep.ThreeStar--;
                rep.ReviewSum -= 3;
                break;

            case 2:
                rep.TwoStar--;
                rep.ReviewSum -= 2;
                break;
            case 1:
                rep.OneStar--;
                rep.ReviewSum -= 1;
                break;

            default:
                break;
        }

        rep.ReviewCount--;
        // When the last review goes, the count is 0, so the average is set to 0 rather than
        // divided by zero.
        rep.ReviewStar = rep.ReviewCount == 0 ? 0 : (float)rep.ReviewSum / rep.ReviewCount;


        try
        {

            databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

            databaseRef = databaseRef.Child("locations").Child(locationID).Child("reviewproperty");

            await databaseRef.SetRawJsonValueAsync(rep.ToJson().ToString());
        }
        catch (Exception e)
        {

            throw new Exception("Update Review Property Fail : " + e);
        }
    }

    /// <summary>
    /// Removes only the comment node; no counters are kept for comments.
    /// </summary>
    public void DeleteComment(string locationID, string ReviewID, string commentID, Action<bool> callback)
    {

        StaticCoroutine.Instance.StartCoroutine(WaitTask(DeleteCommentTaskAsync(locationID, ReviewID , commentID), callback));
    }

    private async Task DeleteCommentTaskAsync(string locationID, string ReviewID , string commentID)
    {

        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

        databaseRef = databaseRef.Child("comments").Child(locationID).Child(ReviewID).Child(commentID);

        try
        {
            await databaseRef.RemoveValueAsync();
            _isSuccess = true;
        }
        catch (Exception e)
        {

            _isSuccess = false;
            throw new Exception("Delete Error :" + e);

        }
    }



    #endregion

    #region Edit Data
    /// <summary>
    /// The list callback receives a single Location holding the edited review, or an empty result
    /// with false on failure.
    /// </summary>
    public void EditReview(string locationID, Review reviewOld, Review reviewNew, Action<List<Location>, bool> callback)
    {
        _callbackListLocation = callback;
        _isSuccess = false;
        StaticCoroutine.Instance.StartCoroutine(WaitTaskData(

            EditReviewAsyncTask(locationID, reviewOld, reviewNew))
                    );

    }

    /// <summary>
    /// The callback receives the first review of the first returned location, that is, the edited
    /// review or null.
    /// </summary>
    public void EditReview(string locationID, Review reviewOld, Review reviewNew, Action<Review> callback)
    {
        StaticCoroutine.Instance.StartCoroutine(


            WaitTask(EditReviewAsyncTask(locationID, reviewOld, reviewNew), location =>
            {
                
                callback?.Invoke(ListExtension.GetIndex(ListExtension.GetIndex(location, 0)?.Reviews, 0));

            }));
        
    }

    /// <summary>
    /// Combines the new review with the old one, replaces images when new local paths are given,
    /// moves the star in the totals when it changed, and writes the review back under the old key.
    /// Success returns a list with one Location holding the edited review.
    /// </summary>
    private async Task<List<Location>> EditReviewAsyncTask(string locationID, Review reviewOld, Review reviewNew)
    {

        firebaseStorage = FirebaseStorage.DefaultInstance;
        storageRef = firebaseStorage.GetReferenceFromUrl(FullUrl);

        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;
        databaseRef = databaseRef.Child("reviews").Child(locationID).Child(reviewOld.UID);

        // Identity, author and comments always come from the old review, so an edit cannot move a
        // review or drop its comments.
        reviewNew.UID = reviewOld.UID;
        reviewNew.UserID = reviewOld.UserID;
        reviewNew.TimeStamp = DateTime.Now;
        reviewNew.Comments = reviewOld.Comments;
        // A star of 0 or -1 means the star was not changed, and the old star is kept.
        if(reviewNew.Star == 0 || reviewNew.Star == -1)
        {
            reviewNew.Star = reviewOld.Star;
        }
        if(reviewNew.Text == null)
        {
            reviewNew.Text = reviewOld.Text;
        }

        // A non-null ImageUrls replaces the whole image set, and each entry is uploaded as a local
        // file; the old images are not merged in.
        if (reviewNew.ImageUrls != null)
        {
            for (int i = 0; i < reviewNew.ImageUrls.Length; i++)
            {
                var uuid = Guid.NewGuid();

                var guid = Convert.ToBase64String(uuid.ToByteArray())
                                    .Replace('/', '_')
                                    .Replace('+', '-');


                storageRef = firebaseStorage.GetReferenceFromUrl(FullUrl).Child("reviews")
                                       .Child(guid + Path.GetExtension(reviewNew.ImageUrls[i]));


                var externalpath = GeneratePathByPlatform(reviewNew.ImageUrls[i]);
                Debug.Log(externalpath);


                Uri url;

                try
                {
                    url = await PushFile(storageRef, externalpath);
                }
                catch (System.Exception exception)
                {

                    Debug.Log(exception);


                    _isSuccess = false;

                    return null;

                }

                reviewNew.ImageUrls[i] = url.ToString();
            }
            // Only builds a log line listing the new URLs.
            var images = string.Empty;
            foreach (var imgUrl in reviewNew.ImageUrls)
            {
                images += imgUrl.ToString() + Environment.NewLine;
            }

            Debug.Log("EDIT : Replace new Image url , ->"+images);

        }
        else
        {
            // A null ImageUrls keeps the old images, or an empty array when there were none, so
            // the written review always carries an array.
            reviewNew.ImageUrls = reviewOld.ImageUrls == null ? new string[0] : reviewOld.ImageUrls;

            var imges = string.Empty;

            foreach (var img in reviewNew.ImageUrls)
            {
                imges += img.ToString() + Environment.NewLine;

            }

            Debug.Log("EDIT : use old image url , -> " + imges);
        }



        // Throws when the totals node is missing, before the review itself is written.
        var reviewProperty = new ReviewProperty();
        reviewProperty = await GetReviewProperty(locationID);

        // From count 3, sum 11 with one 4-star review, editing 4 to 2 first gives count 2 and sum
        // 7; CalReviewProperty then adds the 2-star, giving count 3, sum 9, TwoStar + 1 and
        // ReviewStar 3.0.
        if (reviewOld.Star != reviewNew.Star)
        {

            switch (reviewOld.Star)
            {
                case 5:
                    reviewProperty.FiveStar--;
                    reviewProperty.ReviewSum -= 5;
                    break;

                case 4:
                    reviewProperty.FourStar--;
                    reviewProperty.ReviewSum -= 4;
                    break;

                case 3:
                    reviewProperty.ThreeStar--;
                    reviewProperty.ReviewSum -= 3;
                    break;

                case 2:
                    reviewProperty.TwoStar--;
                    reviewProperty.ReviewSum -= 2;
                    break;
                case 1:
                    reviewProperty.OneStar--;
                    reviewProperty.ReviewSum -= 1;
                    break;

                default:
                    break;
            }

            reviewProperty.ReviewCount--;
            // CalReviewProperty on the next line recomputes ReviewStar from the new sum and count,
            // or takes the star when the count is 0, so the value set here is always replaced.
            reviewProperty.ReviewStar = (float)reviewProperty.ReviewSum / reviewProperty.ReviewCount;
            reviewProperty = CalReviewProperty(reviewProperty, reviewNew.Star);

            // The totals are written before the review node, so they change even if the review
            // write that follows fails.
            try
            {
                databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

                databaseRef = databaseRef.Child("locations").Child(locationID).Child("reviewproperty");

                await databaseRef.SetRawJsonValueAsync(reviewProperty.ToJson().ToString());
            }
            catch (Exception e)
            {

                throw new Exception("Update Review Property Fail : " + e);
            }
        }

        // databaseRef was pointed at reviewproperty in the branch above, so the review path is
        // built again before writing.
        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;
        databaseRef = databaseRef.Child("reviews").Child(locationID).Child(reviewOld.UID);

        try
        {
            await databaseRef.SetRawJsonValueAsync(reviewNew.ToJson().ToString());
        }
        catch (Exception e)
        {
            _isSuccess = false;
            throw new Exception("Delete Error :" + e);

        }

        // The returned Location holds the location id and the edited review as written.
        var location = new Location();
        location.UID = locationID;
        location.Reviews = new List<Review>();
        location.Reviews.Add(reviewNew);


        _location = new List<Location>();
        _location.Add(location);

        _isSuccess = true;
        return _location;

    }

    /// <summary>
    /// The list callback receives one Location with one Review holding the edited comment.
    /// </summary>
    public void EditComment(string locationID, string ReviewID, Comment commentOld, Comment commentNew, Action<List<Location>, bool> callback)
    {
        _callbackListLocation = callback;
        _isSuccess = false;
        StaticCoroutine.Instance.StartCoroutine(WaitTaskData(

            EditCommentAsyncTask(locationID, ReviewID, commentOld, commentNew))
                    );

    }

    /// <summary>
    /// Writes the new comment text under the old comment's key, keeping its id, author and ban
    /// state, and stamps the current local time. The result reaches the caller only through
    /// _location.
    /// </summary>
    private async Task EditCommentAsyncTask(string locationID, string ReviewID, Comment commentOld, Comment commentNew)
    {

        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;
        databaseRef = databaseRef.Child("comments").Child(locationID).Child(ReviewID).Child(commentOld.UID);

        commentNew.UID = commentOld.UID;
        commentNew.UserID = commentOld.UserID;
        commentNew.TimeStamp = DateTime.Now;
        // The ban state is carried over, so editing a comment never changes whether it is banned.
        commentNew.IsBan = commentOld.IsBan;


        try
        {
            await databaseRef.SetRawJsonValueAsync(commentNew.ToJson().ToString());
        }
        catch (Exception e)
        {
            _isSuccess = false;
            throw new Exception("Delete Error :" + e);

        }

        var location = new Location();
        location.UID = locationID;
        var review = new Review();
        review.UID = ReviewID;
        review.Comments = new List<Comment>();
        review.Comments.Add(commentNew);
        location.Reviews = new List<Review>();
        location.Reviews.Add(review);
        _location = new List<Location>();
        _location.Add(location);
        _isSuccess = true;
    }

    /// <summary>
    /// The callback receives _user and _isSuccess, so after a failed upload or write it gets the
    /// previous _user and false.
    /// </summary>
    public void EditUser(User userOld,User userNew ,string pathImgInDevice, Action<User, bool> callback)
    {
        _isSuccess = false;
        StaticCoroutine.Instance.StartCoroutine(

            WaitTask(EditUserTaskAsync(userOld,userNew,pathImgInDevice), callback

            )
                    );
    }


    /// <summary>
    /// The callback receives the returned user, or null when the upload or the database write
    /// failed.
    /// </summary>
    public void EditUser(User userOld, User userNew, string pathImgInDevice, Action<User> callback)
    {
        StaticCoroutine.Instance.StartCoroutine(

            WaitTask(EditUserTaskAsync(userOld, userNew, pathImgInDevice), callback

            )
                    );
    }

    /// <summary>
    /// Merges userNew over userOld and writes it to users/{userOld.UID}, uploading a new avatar
    /// first when a device path is given. On success it updates User.Instance and _user; on failure
    /// it returns null without writing.
    /// </summary>
    public async Task<User> EditUserTaskAsync(User userOld, User userNew , string pathImgInDevice)
    {
        // An empty path is treated as no path, so no upload is tried.
        if(pathImgInDevice == null || pathImgInDevice.Equals(string.Empty))
        {
            pathImgInDevice = null;
        }

        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;
        databaseRef = databaseRef.Child("users").Child(userOld.UID);

        var updatedUser = new User();

        // Each field takes the new value unless it is null: a null Name keeps the old name, while
        // an empty string replaces it. The record's key stays userOld.UID even when the UID field
        // changes.
        updatedUser.UID = userNew.UID ?? userOld.UID;
        updatedUser.Call = userNew.Call ?? userOld.Call;
        updatedUser.DisplayName = userNew.DisplayName ?? userOld.DisplayName;
        updatedUser.Email = userNew.Email ?? userOld.Email;
        updatedUser.Name = userNew.Name ?? userOld.Name;
        updatedUser.SurName = userNew.SurName ?? userOld.SurName;
        updatedUser.AvatarUrl = userNew.AvatarUrl ?? userOld.AvatarUrl;

        Uri url = null;
        if(pathImgInDevice != null)
        {
            var pathProfileImg = pathImgInDevice;

            firebaseStorage = FirebaseStorage.DefaultInstance;
            storageRef = firebaseStorage.GetReferenceFromUrl(FullUrl);

            var uuid = Guid.NewGuid();

            var guid = Convert.ToBase64String(uuid.ToByteArray())
                                .Replace('/', '_')
                                .Replace('+', '-');


            storageRef = storageRef.Child("images")
                                   .Child(guid + Path.GetExtension(pathProfileImg));


            pathProfileImg = GeneratePathByPlatform(pathProfileImg);

            try
            {
                url = await PushFile(storageRef, pathProfileImg);
            }
            catch (System.Exception exception)
            {

                Debug.Log(exception);

                // Returns before the database write, so the stored user and User.Instance stay
                // unchanged.
                return null;

            }

            if (url != null)
            {
                updatedUser.AvatarUrl = url.ToString();
            }
        }

        try
        {
            await databaseRef.SetRawJsonValueAsync(updatedUser.ToJson().ToString());
        }
        catch (Exception e)
        {

            _status = "Error";

            _message = "Fail to upload user data to server";

            Debug.Log(e);

            return null;
        }

        // The current user changes only after the write succeeds.
        User.Instance = updatedUser;

        _user = updatedUser;

        _isSuccess = true;

        return User.Instance;

    }
    #endregion

    #region Ban Comment
    /// <summary>
    /// The callback receives _isSuccess, which is true only when the is_ban write went through.
    /// </summary>
    public void BanComment(string locationID , string reviewID , Comment comment , bool isBan
        , Action<bool> callback)
    {
        StaticCoroutine.Instance.StartCoroutine(WaitTask(BanCommentAsyncTask(locationID ,reviewID , comment , isBan)
            , callback));
    }

    /// <summary>
    /// Changes only the is_ban child of one comment, leaving its text, author and timestamp alone.
    /// </summary>
    private async Task BanCommentAsyncTask(string locationID, string reviewID, Comment comment, bool isBan)
    {
        _isSuccess = false;
        databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

        databaseRef = databaseRef.Child("comments").Child(locationID).Child(reviewID).Child(comment.UID).Child("is_ban");

        try
        {
            // bool.ToString() stores the text "True" or "False" rather than a JSON boolean.
            await databaseRef.SetValueAsync(isBan.ToString());

        }
        catch (Exception e)
        {
            _isSuccess = false;
            throw new Exception("Delete Error :" + e);

        }

        _isSuccess = true;
    }

    #endregion
    #region SignOut

    /// <summary>
    /// Logs out of Facebook only when its SDK has been initialized, then signs out of Firebase and
    /// clears the current user.
    /// </summary>
    public void SignOut()
    {
        if (FB.IsInitialized)
        {
            FB.LogOut();
        }
        FirebaseAuth auth = FirebaseAuth.DefaultInstance;
        auth.SignOut();
        User.Instance = null;
    }



    /// <summary>
    /// Does the same sign-out and always reports true to the callback.
    /// </summary>
    public void SignOut(Action<bool> callback)
    {
        if (FB.IsInitialized)
        {
            FB.LogOut();
        }
        FirebaseAuth auth = FirebaseAuth.DefaultInstance;
        auth.SignOut();
        User.Instance = null;

        callback?.Invoke(true);
    }
    #endregion

    #region Parsings Methods
    /// <summary>
    /// Starts SetDefaultDBTask without awaiting it, so this returns at once and the caller learns
    /// nothing of its completion or errors.
    /// </summary>
    public void SetDefaultDB(List<Location> location)
    {

        SetDefaultDBTask(location);

    }

    /// <summary>
    /// Resets the star totals of every listed location to zero, one write at a time; each
    /// location's UID must be set, since it forms the path.
    /// </summary>
    public async Task SetDefaultDBTask(List<Location> location)
    {
        var reviewProperty = new ReviewProperty();
        reviewProperty.FiveStar = 0;
        reviewProperty.FourStar = 0;
        reviewProperty.OneStar = 0;
        reviewProperty.ReviewCount = 0;
        reviewProperty.ReviewStar = 0;
        reviewProperty.ReviewSum = 0;
        reviewProperty.ThreeStar = 0;
        reviewProperty.TwoStar = 0;
        Debug.Log(location.Count + "*****");
        for (int i = 0; i < location.Count; i++)
        {

            databaseRef = FirebaseDatabase.DefaultInstance.RootReference;

            databaseRef = databaseRef.Child("locations").Child(location[i].UID).Child("reviewproperty");

            // All locations receive the same ReviewProperty object, so changing it through one
            // location changes it for all of them in memory.
            location[i].ReviewPropertys = reviewProperty;


            await databaseRef.SetRawJsonValueAsync(reviewProperty.ToJson().ToString());
        }

    }

    /// <summary>
    /// Builds a Location from each child of the locations node, using the child key as its UID; a
    /// child that throws while being read is logged and skipped, and the rest are kept.
    /// </summary>
    private static List<Location> ParseLocations(JObject token)
    {

        var locations = new List<Location>();


        foreach (var prop in token)
        {

            try
            {

                // Any missing or malformed field throws inside this try, so only this location is
                // dropped; Enum.Parse also throws when the category text matches no Category name.
                var location = new Location();

                location.UID = prop.Key;

                //	Get Category from string
                location.Category = (Category)Enum.Parse(typeof(Category), prop.Value.GetString("category"));


                location.Name = prop.Value.GetMultiLanguageString("name");

                location.Description = prop.Value.GetMultiLanguageString("description");

                location.ImageUrls = prop.Value.GetString("image_urls");

                var cDescription = prop.Value["contact"].GetString("description");

                var cPhone = prop.Value["contact"].GetString("phone");

                var cUrl = prop.Value["contact"].GetString("url");

                location.Range = prop.Value.GetDouble("range");

                location.ContactInfo = new Contact(cDescription, cPhone, cUrl);

                var latittude = prop.Value["geocoordinate"].GetDouble("latitude");

                var longitude = prop.Value["geocoordinate"].GetDouble("longitude");

                location.Coordinate = new GeoCoordinate(latittude, longitude);

                // The stored totals are read field by field into the location's ReviewProperty.
                var rpReviewcount = prop.Value["reviewproperty"].GetInt("reviewcount");
                var rpReviewsum = prop.Value["reviewproperty"].GetInt("reviewsum");
                var rpReviewstar = prop.Value["reviewproperty"].GetFloat("reviewstar");
                var rpFivestar = prop.Value["reviewproperty"].GetInt("fivestar");
                var rpFourstar = prop.Value["reviewproperty"].GetInt("fourstar");
                var rpThreestar = prop.Value["reviewproperty"].GetInt("threestar");
                var rpTwostar = prop.Value["reviewproperty"].GetInt("twostar");
                var rpOnestar = prop.Value["reviewproperty"].GetInt("onestar");

                location.ReviewPropertys = new ReviewProperty(
                    rpReviewsum, rpReviewcount, rpReviewstar, rpFivestar, rpFourstar, rpThreestar, rpTwostar, rpOnestar
                    );

                // The gallery is optional and is read only when the "gallary" key holds a JSON
                // object; otherwise Gallary stays unset.
                if (prop.Value["gallary"] is JObject gallery)
                {

                    location.Gallary = ParseImageUrls(gallery);
                }

                locations.Add(location);




            }
            catch (Exception exception)
            {

                Debug.LogWarning(string.Format("exception while processing location {0} message {1}", prop.Key, exception.Message));

            }

        }

        return locations;

    }

    /// <summary>
    /// Returns a ReviewProperty even when reading fails part way; fields after the failing one keep
    /// the values of a new ReviewProperty.
    /// </summary>
    public static ReviewProperty ParseReviewProperty(JObject reviewPropertyObject)
    {

        var reviewProperty = new ReviewProperty();
        try
        {
            reviewProperty.ReviewCount = reviewPropertyObject.GetInt("reviewcount");
            reviewProperty.ReviewStar = reviewPropertyObject.GetFloat("reviewstar");
            reviewProperty.ReviewSum = reviewPropertyObject.GetInt("reviewsum");
            reviewProperty.FiveStar = reviewPropertyObject.GetInt("fivestar");
            reviewProperty.FourStar = reviewPropertyObject.GetInt("fourstar");
            reviewProperty.ThreeStar = reviewPropertyObject.GetInt("threestar");
            reviewProperty.TwoStar = reviewPropertyObject.GetInt("twostar");
            reviewProperty.OneStar = reviewPropertyObject.GetInt("onestar");
            Debug.Log(reviewProperty.ReviewCount + " " + reviewProperty.ReviewStar + " " + reviewProperty.ReviewSum);

        }
        catch (Exception exception)
        {

            Debug.LogWarning(string.Format("exception while processing review {0}" +
                " message {1}", reviewPropertyObject,
                exception.Message));

        }



        return reviewProperty;

    }

    /// <summary>
    /// Builds one Review from a single review node; on any error it logs and returns the partly
    /// filled review, so a result that is not null does not mean the parse succeeded.
    /// </summary>
    public static Review ParseReview(JToken reviewToken)
    {
        var review = new Review();

        try
        {
            review.UID = reviewToken.Value<string>("userID");//assume singe review per user
            review.Text = reviewToken.Value<string>("text");
            review.Star = reviewToken.Value<int>("star");
            review.UserID = reviewToken.Value<string>("userID");
            review.TimeStamp = reviewToken.Value<DateTime>("timestamp");


            // Image URLs are read only when stored as a JSON object; otherwise ImageUrls stays
            // unset.
            var imagesObject = reviewToken.Value<JObject>("image_urls");

            if(imagesObject != null)
            {

                review.ImageUrls = ParseImageUrls(imagesObject);

                if(review.ImageUrls == null)
                {
                    review.ImageUrls = new string[0];
                }

                Debug.Log("Got review Image -> " + imagesObject);
            }

            // Comments always end up as a list, empty when the node has none.
            var commentsObject = reviewToken.Value<JObject>("comments");
            review.Comments = new List<Comment>();

            if (commentsObject != null)
            {
                var comments = ParseComment(commentsObject);

                if (comments != null)
                {
                    review.Comments = comments;
                }
            }
            Debug.Log($"GetUserReviewAsyncTack :parse review complete -> {review.UID}");
            return review;
        }
        catch (Exception exception)
        {
            // Logs the first child token of the review, not the whole review.
            Debug.LogWarning(string.Format("GetUserReviewAsyncTack : exception while processing review {0}" +
                " message {1}", reviewToken.First,
                exception.Message));
            return review;
        }

       
    }

    /// <summary>
    /// Builds a Review for each child key, the key serving as its UID, and skips children that
    /// throw while being read.
    /// </summary>
    public static List<Review> ParseReviews(JObject reviewObject)
    {

        var reviews = new List<Review>();

        foreach (var prop in reviewObject)
        {
            try
            {
                var review = new Review();

                review.UID = prop.Key;//assume singe review per user
                review.Text = prop.Value.GetString("text");
                review.Star = prop.Value.GetInt("star");
                review.UserID = prop.Value.GetString("userID");
                review.TimeStamp = prop.Value.GetDatetime("timestamp");


                // Reviews without an image object keep ImageUrls unset, and those without a
                // comments object keep Comments unset.
                if (prop.Value["image_urls"] is JObject imagesObject)
                {

                    review.ImageUrls = ParseImageUrls(imagesObject);
                    Debug.Log(imagesObject.ToString());
                }

                if (prop.Value["comments"] is JObject commentsObject)
                {


                    var comments = ParseComment(commentsObject);

                    review.Comments = comments;


                }

                reviews.Add(review);


            }
            catch (Exception exception)
            {
                Debug.LogWarning(string.Format("exception while processing review {0}" +
                    " message {1}", prop.Key,
                    exception.Message));

            }


        }
        return reviews;

    }

    /// <summary>
    /// Takes the values of the object in order and drops the keys: {"a": "u1", "b": "u2"} gives
    /// ["u1", "u2"]. An empty object gives an empty array, never null.
    /// </summary>
    private static string[] ParseImageUrls(JObject imagesObject)
    {

        var images = new List<string>();

        foreach (var imgProb in imagesObject)
        {

            images.Add(imgProb.Value.Value<string>());

        }
        return images.ToArray();
    }

    /// <summary>
    /// Turns each child into a Comment, the key becoming its UID; a child that throws is logged and
    /// left out.
    /// </summary>
    public static List<Comment> ParseComment(JObject commentObject)
    {

        var comments = new List<Comment>();
        foreach (JProperty com in commentObject.Properties())
        {

            try
            {

                var comment = new Comment();

                comment.UID = com.Name;
                comment.UserID = com.Value.GetString("userID");
                comment.Text = com.Value.GetString("text");
                comment.TimeStamp = com.Value.GetDatetime("timestamp");
                // A missing is_ban value reads as not banned.
                comment.IsBan = com.Value.GetBool("is_ban", false);

                comments.Add(comment);

            }
            catch (Exception exception)
            {

                Debug.LogWarning(string.Format("exception while processing comment {0}" +
                    " message {1}", com.Name,
                    exception.Message));



            }
        }

        return comments;
    }

    /// <summary>
    /// Returns a User even when reading fails part way, keeping the fields read before the failure;
    /// GetUserDataTask then overwrites the UID from the path.
    /// </summary>
    public static User ParseUser(JObject jObject)
    {

        var user = new User();



        try
        {
            var u = jObject;

            // Field names here must match the keys written under users/{uid}.
            user.UID = u.GetString("uid");
            user.DisplayName = u.GetString("displayName");
            user.AvatarUrl = u.GetString("avatarUrl");
            user.Email = u.GetString("email");
            user.Call = u.GetString("call");
            user.Name = u.GetString("name");
            user.SurName = u.GetString("surName");



        }
        catch (Exception e)
        {

            Debug.Log($"parse error on user : {e.Message}");

        }

        return user;
    }
    #endregion

}
