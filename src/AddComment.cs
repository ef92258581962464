/*
 * Builds a Comment from the UI fields, stamped with the current UTC time, and hands it with the
 * location and review IDs to FirebaseHandler.PushComment.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AddComment : MonoBehaviour
{
    public InputField LocationID;
    public InputField ReviewId;
    public InputField CommentText;
    public Text UserId;
    public void Add()
    {
        string locationUID = LocationID.text;
        string reviewUID = ReviewId.text;
        var comment = new Comment { UserID = UserId.text , Text = CommentText.text , TimeStamp = DateTime.UtcNow };
        FirebaseHandler.Instance.PushComment(locationUID, reviewUID , comment);
    }
}
