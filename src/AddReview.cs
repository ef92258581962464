/*
 * Builds a Review from the UI fields and passes it to PushReview. The slider value is cast to int,
 * which truncates, so 4.7 becomes 4 stars.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AddReview : MonoBehaviour
{
    public InputField LocationID;
    public InputField ReviewText;
    public Text UserId;
    public Slider Star;

    public void Add()
    {
        string locationUID = LocationID.text;
        var fbs = new FirebaseHandler();
        var review = new Review() 
        {
            Star = (int)Star.value,
            Text = ReviewText.text,
            TimeStamp = DateTime.UtcNow,
            UserID = UserId.text};
        
        fbs.PushReview(locationUID,review);
    }
}
