/*
 * Signs a user up or in with Firebase email-and-password authentication and keeps the profile
 * under users/<auth user id> in the Realtime Database. Create and Login each start an async method
 * and hand its Task to the WaitTask coroutine, which only logs whether the task faulted. Both
 * async paths set User.Instance, the shared current user. The static Parse methods turn Newtonsoft
 * JObjects into User, Location, Review and Comment objects, with comments nested inside reviews
 * and reviews nested inside locations.
 */
using Firebase.Auth;
using Firebase.Database;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using System.Linq;
using System;

public class CreateUser : MonoBehaviour {
    /// <summary>
    /// Email and Password are read as they stand when Create or Login runs; neither method checks
    /// them first.
    /// </summary>
    public string Email;
    public string Password;
    FirebaseAuth FirebaseAuth;

    public void Create () {
        // CreateUserAsync runs up to its first await before WaitTask receives the Task, and an
        // exception from the auth call is stored in that Task rather than thrown here.
        StartCoroutine (WaitTask (CreateUserAsync ( )));
    }

    async Task CreateUserAsync () {
        // If sign-up fails the await throws, so neither User.Instance nor the database is touched.
        FirebaseUser user = await FirebaseAuth.DefaultInstance.CreateUserWithEmailAndPasswordAsync (Email, Password); //get user data from Authen server
        User userData = new User ( );
        userData.UID = user.UserId;
        userData.Email = Email;
        userData.DisplayName = Email;

        // User.Instance is set before the write, so it stays set even if the database write below
        // fails.
        User.Instance = userData;
        DatabaseReference root = FirebaseDatabase.DefaultInstance.RootReference.Child ("users");
        DatabaseReference userNode = root.Child (userData.UID);
        await userNode.SetRawJsonValueAsync (userData.ToJson ( ).ToString ( ));
    }

    IEnumerator WaitTask (Task task) {
        WaitForAction waiter = new WaitForAction (task);
        yield return waiter;
        // Only a faulted Task logs its exception; a cancelled Task is not faulted, so it also logs
        // Complete task.
        if (waiter.Task.IsFaulted) {
            Debug.LogException (waiter.Task.Exception);
        } else {
            Debug.Log ("Complete task");
        }
    }

    async Task LoginAsync () {
        FirebaseAuth = FirebaseAuth.DefaultInstance;
        FirebaseUser user = await FirebaseAuth.SignInWithEmailAndPasswordAsync (Email, Password);
        DatabaseReference root = FirebaseDatabase.DefaultInstance.RootReference.Child ("users");
        DatabaseReference userNode = root.Child (user.UserId);
        DataSnapshot data = await userNode.GetValueAsync ( );
        string rawjson = data.GetRawJsonValue ( );
        User UserData = ParseUser (Newtonsoft.Json.Linq.JObject.Parse (rawjson));
        // The auth id overwrites whatever uid the stored JSON held, so the signed-in account's id
        // is the one kept.
        UserData.UID = user.UserId;
        User.Instance = UserData;
        Debug.Log ("logged in " + UserData.Email);
    }

    static List<Location> ParseLocations (Newtonsoft.Json.Linq.JObject token) {
        List<Location> locations = new List<Location> ( );
        // Each key is a location id, and each entry has its own try, so a malformed entry is
        // logged and skipped while the rest are kept.
        foreach (var pair in token) {
            try {
                Location loc = new Location ( );
                loc.UID = pair.Key;
                // Enum.Parse here is case-sensitive and throws on a name that is not in Category,
                // which drops that location.
                loc.Category = (Category) Enum.Parse (typeof (Category), pair.Value.GetString ("category"));
                loc.Name = pair.Value.GetMultiLanguageString ("name");
                loc.Description = pair.Value.GetMultiLanguageString ("description");

                double lat = pair.Value["geocoordinate"].GetDouble ("latitude");
                double lon = pair.Value["geocoordinate"].GetDouble ("longitude");
                loc.Coordinate = new GeoCoordinate (lat, lon);

                // The as cast yields null when reviews is absent or not an object, which leaves
                // Reviews unset.
                Newtonsoft.Json.Linq.JObject reviewObj = pair.Value["reviews"] as Newtonsoft.Json.Linq.JObject;

                if (reviewObj != null) {
                    var reviews = ParseReviews (reviewObj);
                    loc.Reviews = reviews;

                    int totalStar = 0;
                    for (int i = 0 ; i < reviews.Count ; i++) {
                        totalStar += reviews[i].Star;
                    }
                }

                locations.Add (loc);
            } catch (Exception e) {
                Debug.LogWarning (string.Format ("exception while processing location {0} message {1}", pair.Key, e.Message));
            }
        }
        return locations;
    }

    public static List<Review> ParseReviews (Newtonsoft.Json.Linq.JObject reviewObject) {
        List<Review> reviews = new List<Review> ( );
        foreach (var pair in reviewObject) {
            try {
                Review rv = new Review ( );
                rv.UID = pair.Key;
                rv.Text = pair.Value.GetString ("text");
                rv.Star = pair.Value.GetInt ("star");
                rv.UserID = pair.Value.GetString ("userID");
                rv.TimeStamp = pair.Value.GetDatetime ("timestamp");

                // Comments stay unset when the review has no comments object.
                Newtonsoft.Json.Linq.JObject commentObj = pair.Value["comments"] as Newtonsoft.Json.Linq.JObject;

                if (commentObj != null) {
                    var comments = ParseComment (commentObj); //call ParseComment to parse Json To Comment Object
                    rv.Comments = comments;
                }

                reviews.Add (rv);
            } catch (Exception e) {
                Debug.LogWarning (string.Format ("exception while processing review {0} message {1}", pair.Key, e.Message));
            }
        }
        return reviews;
    }

    public static List<Comment> ParseComment (Newtonsoft.Json.Linq.JObject commentObject) {
        List<Comment> comments = new List<Comment> ( );
        // A bad comment is logged and skipped without affecting its siblings or the enclosing
        // review.
        foreach (var pair in commentObject) {
            try {
                Comment cm = new Comment ( );
                cm.UID = pair.Key;
                cm.UserID = pair.Value.GetString ("userID");
                cm.Text = pair.Value.GetString ("text");
                cm.TimeStamp = pair.Value.GetDatetime ("timestamp");

                comments.Add (cm);
            } catch (Exception e) {
                Debug.LogWarning (string.Format ("exception while processing comment {0} message {1}", pair.Key, e.Message));
            }
        }
        return comments;
    }

    public static User ParseUser (Newtonsoft.Json.Linq.JObject jObject) {
        User userData = new User ( );
        // One try covers every field, so if reading one throws, the earlier fields stay set, the
        // rest keep their defaults, and the partial User is still returned; for example, a failure
        // on email keeps only UID, DisplayName and AvatarUrl.
        try {
            userData.UID = jObject.GetString ("uid");
            userData.DisplayName = jObject.GetString ("displayName");
            userData.AvatarUrl = jObject.GetString ("avatarUrl");
            userData.Email = jObject.GetString ("email");
            userData.Call = jObject.GetString ("call");
            userData.Name = jObject.GetString ("name");
            userData.SurName = jObject.GetString ("surName");
        } catch (Exception e) {
            Debug.Log ("parse error on user : " + e.Message);
        }

        return userData;
    }

    public void Login () {
        StartCoroutine (WaitTask (LoginAsync ( )));
    }
}
