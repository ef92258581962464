/*
 * Holds a review with its comments and image URLs and serializes the fields that are stored for
 * it.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

public class Review
{
    public string UID { get; set; }
    public string UserID { get; set; }
    /// <summary>
    /// Counts the comments loaded into Comments; a null list counts as zero.
    /// </summary>
    public int CommentCount
    {
        get { return Comments == null? 0: Comments.Count; }
    }
    public string Text { get; set; }
    public int Star { get; set; }
    public DateTime TimeStamp { get; set; }
    public List<Comment> Comments { get; set; }

    public string[] ImageUrls { get; set; }
    public string GetReviewID()
    {
        return UID;
    }

    /// <summary>
    /// UID and Comments are not written, and image_urls is added only when ImageUrls is set.
    /// </summary>
    public JObject ToJson()
    {
        JObject res = new JObject();
        res.Add("text", Text);
        res.Add("userID", UserID);
        res.Add("star", Star);
        res.Add("timestamp", TimeStamp);
        if (ImageUrls != null)
        {
            JObject Images = new JObject();
            for (int i = 0; i < ImageUrls.Length; i++)
            {
                // Indexes become object keys, so two URLs give {"key-0": ..., "key-1": ...}: the
                // list is stored as an object, not an array.
                Images.Add(string.Format("key-{0}", i), ImageUrls[i]);
            }
            res.Add("image_urls", Images);
        }
        return res;
    }
}
