using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Thin facade over DatabaseHandler.Instance for the developer components, so both read and write
/// the same store. Results come back as FirebaseEvent values.
/// </summary>
public class FirebaseHandler
{
    private static FirebaseHandler _instance;

    public static FirebaseHandler Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FirebaseHandler();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Keys a developer sets by hand; kept with the handler, the SDK signs its own requests.
    /// </summary>
    public FirebaseSetting Firebase = new FirebaseSetting();
    public string AccessToken;

    public class FirebaseSetting
    {
        public string Credential;
    }

    private DatabaseHandler Database
    {
        get { return DatabaseHandler.Instance; }
    }

    /// <summary>
    /// An unknown id is not a success: Value stays null and Error names the id.
    /// </summary>
    public void GetUser(string id, Action<FirebaseGetEvent<User>> callback)
    {
        Database.GetUserData(id, (User user) =>
        {
            callback?.Invoke(new FirebaseGetEvent<User>()
            {
                IsSuccess = user != null,
                Value = user,
                Error = user == null ? "No user data : " + id : null
            });
        });
    }

    public void GetLocations(Action<FirebaseGetEvent<List<Location>>> callback)
    {
        Database.GetLocation((List<Location> locations, bool isSuccess) =>
        {
            callback?.Invoke(new FirebaseGetEvent<List<Location>>()
            {
                IsSuccess = isSuccess,
                Value = locations,
                Error = isSuccess ? null : "No location data"
            });
        });
    }

    /// <summary>
    /// Writes the record under user.UID; null fields of the user are written as null.
    /// </summary>
    public void UpdateUser(User user, Action<FirebaseEvent> callback)
    {
        Database.EditUser(user, user, null, (User result, bool isSuccess) =>
        {
            Debug.Log("UpdateUser " + user.UID + " -> " + isSuccess);
            callback?.Invoke(new FirebaseEvent()
            {
                IsSuccess = isSuccess,
                Error = isSuccess ? null : "Fail to update user : " + user.UID
            });
        });
    }

    public void PushReview(string locationId, Review review)
    {
        Database.PushReview(locationId, review, (List<Location> result, bool isSuccess) =>
        {
            Debug.Log("PushReview " + locationId + " -> " + isSuccess);
        });
    }

    public void PushComment(string locationId, string reviewId, Comment comment)
    {
        Database.PushComment(locationId, reviewId, comment, (List<Location> result, bool isSuccess) =>
        {
            Debug.Log("PushComment " + locationId + "/" + reviewId + " -> " + isSuccess);
        });
    }
}
