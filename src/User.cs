/*
 * User profile with a static current-user slot; ToJson writes every profile field except UID, and
 * IsUserLogin checks the slot.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

public class User : IUser
{
    public User() { }
    /// <summary>
    /// Only code in the same assembly can set the current user.
    /// </summary>
    public static User Instance { get; internal set; }

    public string UID { get; set; }
    public string DisplayName { get; set; }
    public string AvatarUrl { get; set; }
    public string Name { get; set; }
    public string SurName { get; set; }
    public string Call { get; set; }
    public string Email { get; set; }

    public JToken ToJson()
    {
        JObject res = new JObject();
        res.Add("displayName", DisplayName);
        res.Add("avatarUrl", AvatarUrl);
        res.Add("name", Name);
        res.Add("surName", SurName);
        res.Add("call", Call);
        res.Add("email", Email);
        return res;
    }

    /// <summary>
    /// True only when Instance is set and has a non-empty UID, so a User with a blank UID counts as
    /// logged out.
    /// </summary>
    public static bool IsUserLogin()
    {
        return Instance != null && !string.IsNullOrEmpty(Instance.UID);
    }
}
