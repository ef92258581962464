/*
 * Holds one comment on a review and turns it into the JSON object that is stored for it.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

public class Comment
{
    public string UID { get; set; }
    public string UserID { get; set; }
    public string Text { get; set; }
    public DateTime TimeStamp { get; set; }
    public bool IsBan { get; set; }

    /// <summary>
    /// UID is not written; only text, userID, timestamp and is_ban go into the object.
    /// </summary>
    public JToken ToJson()
    {
        JObject res = new JObject();
        res.Add("text", Text);
        res.Add("userID", UserID);
        res.Add("timestamp", TimeStamp);
        res.Add("is_ban", IsBan);
        return res;
    }
}
