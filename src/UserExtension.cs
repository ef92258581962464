/*
 * Tells whether a review's author equals the logged-in user's UID; false when nobody is logged in.
 */
using Core.System;

public static class UserExtension
{
    public static bool IsOwnByLoginUser(this IReviews review)
    {
        if (User.Instance == null)
            return false;
        
        if ( User.Instance.UID.Equals(review.GetAuthor()))
            return true;

        return false;
    }
}
