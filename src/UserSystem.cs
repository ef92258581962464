/*
 * Fetches user records and display names through DatabaseHandler and settles an RSG promise from
 * each callback.
 */
using System;
using Database;
using RSG;

public class UserSystem
{
    public static IPromise<User> GetUserData(string userID)
    {
        Promise<User> p = new Promise<User>();
        
        // A null or empty id rejects at once, and no database call is made.
        if (userID == null || userID.Equals(string.Empty))
            p.Reject(new Exception("No user data"));
        else
            DatabaseHandler.Instance.GetUserData(userID, (User user) => { p.Resolve(user); });

        return p;
    }

    /// <summary>
    /// Resolves with DisplayName, or with null when no user has that id.
    /// </summary>
    public static IPromise<string> GetUserDisplayName(string userID)
    {
        Promise<string> p = new Promise<string>();

        // The id is not checked here; the callback's status string alone decides between
        // DisplayName and null.
        DatabaseHandler.Instance.GetUserData(userID,
            (status, message, user) => { p.Resolve(status == "Success" ? user.DisplayName : null); });

        return p;
    }
}
