/*
 * Shares a link through the Facebook SDK. If the SDK is not yet initialised, it initialises it
 * first and retries the share from the init callback. Every outcome is only logged.
 */
using System;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Shares links through the Facebook SDK, initialising it first when needed.
/// </summary>
public static class FacebookHandler
{
    public static void Share(string url)
    {
        if (!FB.IsInitialized)
        {
            // The retry runs once init reports back. If the SDK is still not initialised, the
            // share is dropped after a log line, with no further attempt.
            FB.Init(() =>
            {
                if (FB.IsInitialized)
                    Share(url);
                else
                    Debug.Log("Failed to Initialize the Facebook SDK");
            });
            return;
        }
        FB.ShareLink(new Uri(url), callback: result =>
        {
            if (result.Cancelled)
                Debug.Log("Share cancelled : " + url);
            else if (!string.IsNullOrEmpty(result.Error))
                Debug.Log("Share failed : " + result.Error);
            else
                Debug.Log("Shared to Facebook : " + url);
        });
    }
}
