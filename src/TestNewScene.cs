/*
 * Exercises DatabaseHandler calls for locations, reviews, comments and the user profile, and logs
 * each result. Start fetches all locations into _location. Most public methods then act on the
 * first location, its first review and that review's first comment, so they depend on that fetch
 * having succeeded. The comment actions also need Reviews to be filled. Some callbacks copy the
 * fetched reviews or comments back onto the cached first location.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TestNewScene : MonoBehaviour
{
    List<Location> _location;
    public TMPro.TMP_Text Text;
    DatabaseHandler db;
    public string pathimg;
    // Start is called before the first frame update
    void Start()
    {
        db = new DatabaseHandler();
        // Until this callback succeeds, _location is null, and the methods below have nothing to
        // index.
        db.GetLocation(CallBackGetLocation);
    }

    private void CallBackGetLocation(List<Location> locations, bool success)
    {
        if (success)
        {
            _location = locations;
            foreach (var item in locations)
            {
                Debug.Log(item.Name.Th);
            }
        }
        else
        {
            Debug.Log("Fail");
        }
    }

    public void GetReview()
    {
        db.GetReviews(_location[0].UID, CallBackRespondGetReview);
    }

    private void CallBackRespondGetReview(List<Location> locations, bool success)
    {
        if (success)
        {
            // Only Reviews from the first returned location is copied onto the cached first
            // location; its other fields are kept.
            _location[0].Reviews = locations[0].Reviews;
            Debug.Log(locations[0].Reviews[0].Text);
        }
        else
        {
            Debug.Log("Fail");
        }
    }

    public void GetComment()
    {
        // This needs Reviews on the first location, which GetReview sets or the initial fetch may
        // already hold.
        db.GetComment(_location[0].UID, _location[0].Reviews[0].UID, CallBackRespondGetComment);
    }

    private void CallBackRespondGetComment(List<Location> locations, bool success)
    {
        if (success == true)
        {
            _location[0].Reviews[0].Comments = locations[0].Reviews[0].Comments;
            Debug.Log(locations[0].Reviews[0].Comments[0].Text);
            Debug.Log(locations[0].Reviews[0].CommentCount);
        }
        else
        {
            Debug.Log("Fail");
        }
    }

    public void PushReview()
    {
        // Random.Range(1, 6) on ints excludes the upper bound, so Star is 1 to 5, and UserID is a
        // number from 1 to 9999 as text.
        db.PushReview(_location[0].UID, new Review()
        {

            Star = UnityEngine.Random.Range(1, 6),
            Text = "12345611",
            TimeStamp = DateTime.Now,
            ImageUrls = null,
            UserID = UnityEngine.Random.Range(1, 10000).ToString()
        }
        , CallbackReview);
    }

    private void CallbackReview(List<Location> locations, bool success)
    {
        Debug.Log(locations[0].Reviews[0].Text);
    }

    public void PushComment()
    {
        // This local DatabaseHandler hides the db field for this call.
        var db = new DatabaseHandler();
        db.PushComment(_location[0].UID, _location[0].Reviews[0].UID, new Comment()
        {
            IsBan = false,
            Text = "123qsadxzczx",
            TimeStamp = DateTime.Now,
            UserID = "sa1d3520xcz"
        }
        , CallbackPushComment);

    }

    private void CallbackPushComment(List<Location> locations, bool success)
    {
        Debug.Log(locations[0].Reviews[0].Comments[0].UID);
    }

    public void DeleteReview()
    {
        db.DeleteReview(_location[0].UID, _location[0].Reviews[0], DeleteReviewCallback);
    }

    private void DeleteReviewCallback(bool success)
    {
        if (success)
        {
            Debug.Log("Success Delete");
        }
        else
        {
            Debug.Log("Fail");
        }
    }

    public void DeleteComment()
    {
        // Uses fixed keys rather than _location, so it runs without any earlier fetch.
        db.DeleteComment("-LRfl9NQyBYIsy0qnB-4",
                          "-LSPd4fxsS_kXSTKQBwF",
                          "-LSTCqXqaRZi0aLg2Mqe",
                          DeleteCommentCallback);
    }

    private void DeleteCommentCallback(bool success)
    {
        if (success)
        {
            Debug.Log("Success Delete");
        }
        else
        {
            Debug.Log("Fail");
        }
    }

    public void EditReview()
    {
        // The new Review sets only Star (1 to 5) and Text and is passed along with the current
        // first review.
        db.EditReview(_location[0].UID, _location[0].Reviews[0], new Review()
        {
            Star = UnityEngine.Random.Range(1, 6),
            Text = "Edit"
        }, EditReviewCallback);
    }


    private void EditReviewCallback(List<Location> locations, bool success)
    {
        if (success)
        {
            Debug.Log(locations[0].Reviews[0].Text);
        }
        else
        {
            Debug.Log("Fail to Edit Review");
        }
    }

    public void EditComment()
    {
        // Random.Range(1, 10) gives 1 to 9, so the edited text ends in a single digit.
        db.EditComment(_location[0].UID, _location[0].Reviews[0].UID, _location[0].Reviews[0].Comments[0], new Comment
        {
            Text = "Edit comment : " + UnityEngine.Random.Range(1, 10)
        }, CallbackComment);
    }

    private void CallbackComment(List<Location> locations, bool success)
    {
        if (success)
        {
            Debug.Log(locations[0].Reviews[0].Comments[0].Text);
        }
        else
        {
            Debug.Log("Fail to Edit Comment");
        }
    }

    public void BanComment()
    {
        // Passes true along with the first comment, and the callback only reports whether the call
        // succeeded.
        db.BanComment(_location[0].UID, _location[0].Reviews[0].UID, _location[0].Reviews[0].Comments[0],
                      true, CallbackBanComment);
    }

    private void CallbackBanComment(bool success)
    {
        if (success)
        {
            Debug.Log("Success to Ban Comment");
        }
        else
        {
            Debug.Log("Fail to Ban Comment");
        }
    }

    public void EditUser()
    {
        string imagePath = null;

        // User.Instance must already be set; imagePath is null, and the new User fills only the
        // three name fields.
        db.EditUser(User.Instance, new User
        {
            Name = "Edit Name",
            SurName = "Edit Surname",
            DisplayName = "Edit Display Name",
        }, imagePath, CallbackEditUser);
    }

    private void CallbackEditUser(User user, bool success)
    {
        if (success)
        {
            Debug.Log("New User : " + user.UID);
        }
        else
        {
            Debug.Log("Fail to Edit User : " + user.UID);
        }
    }
}
