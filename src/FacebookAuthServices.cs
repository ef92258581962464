/*
 * Logs a player in through the Facebook SDK, exchanges the Facebook access token for a Firebase
 * sign-in, and then loads that user's stored record. FacebookLogin keeps the caller's callback,
 * initialises the SDK if needed, and requests the read permissions set up in the constructor.
 * FacebookAuthResult passes a granted token on to LoginWithFBTokenTask, which runs as a coroutine
 * through WaitTask. The task writes its outcome into _status and _message, and WaitTask hands that
 * pair to the callback once the task ends. A cancelled Facebook login only hides the preloader and
 * never reaches the callback.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Threading.Tasks;
using Firebase;
using Firebase.Auth;

public class FacebookAuthServices : MonoBehaviour
{

    /// <summary>
    /// Read permissions requested at login, filled in by the constructor.
    /// </summary>
    List<string> _perms;

    const string fbLink = "https://graph.facebook.com/";
    /// <summary>
    /// Appended to the Facebook user id to build the avatar address; user id 42 gives fbLink + "42"
    /// + this suffix.
    /// </summary>
    const string fbPic = "/picture?type=square&height=128&width=128";
    string _photoUrl;

    AccessToken _token;

    RespondCallback _callback;

    FirebaseAuth auth;
    FirebaseUser fbUser;
    /// <summary>
    /// Outcome set by LoginWithFBTokenTask and read by WaitTask: "Success", "Error" or
    /// "DataNullFacebook".
    /// </summary>
    string _status;
    string _message;

    public delegate void RespondCallback(string status, string message);

    public FacebookAuthServices()
    {
        _perms = new List<string>();
        _perms.Add("public_profile");
        _perms.Add("email");
    }

    public void FacebookLogin(RespondCallback callback)
    {
        // Kept for the whole flow, because InitCallback and WaitTask both report through it.
        _callback = callback;

        if (!FB.IsInitialized)
        {
            // The flow continues in InitCallback once initialisation finishes.
            FB.Init(InitCallback);
        }
        else
        {
            FB.ActivateApp();
            StartFacebookLoginService();
        }
    }

    void InitCallback()
    {
        // If initialisation fails, the callback gets "Error" with the reason.
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            StartFacebookLoginService();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
            if (_callback != null)
                _callback("Error", "Failed to Initialize the Facebook SDK");
        }
    }

    void StartFacebookLoginService()
    {
        FB.LogInWithReadPermissions(_perms, FacebookAuthResult);
    }

    void FacebookAuthResult(ILoginResult result)
    {
        // Cancellation and login failure both fall to the else branch, which does not call the
        // callback.
        if (FB.IsLoggedIn)
        {
            _token = AccessToken.CurrentAccessToken;
            Debug.Log("Facebook access token received");
            Debug.Log(_token.UserId);
            foreach (string permission in _token.Permissions)
            {
                Debug.Log(permission);
            }
            LoginWithFacebookToken();
        }
        else
        {
            Debug.Log("User cancelled login");
            MNP.HidePreloader();
        }
    }

    void LoginWithFacebookToken()
    {
        MNP.ShowPreloader("System", "Please wait.");
        // The task is wrapped in a coroutine so the callback fires from WaitTask after the task
        // completes.
        StaticCoroutine.Instance.StartCoroutine(WaitTask(LoginWithFBTokenTask()));
    }

    private async Task LoginWithFBTokenTask()
    {
        this.auth = FirebaseAuth.DefaultInstance;
        Credential credential = FacebookAuthProvider.GetCredential(_token.TokenString);

        try
        {
            fbUser = await this.auth.SignInWithCredentialAsync(credential);
        }
        catch (Exception ex)
        {
            _status = "Error";
            // The reported message is built from the inner exception of the failed sign-in.
            _message = FirebaseErrorException.GetErrorMessage(ex.InnerException);
            Debug.Log("Exception");
            return;
        }

        _photoUrl = fbLink + _token.UserId.ToString() + fbPic;
        Debug.Log(fbUser.Email + " " + fbUser.UserId);

        User user = new User()
        {
            AvatarUrl = _photoUrl,
            Call = fbUser.PhoneNumber,
            DisplayName = fbUser.DisplayName,
            Email = fbUser.Email,
            Name = string.Empty,
            SurName = string.Empty,
            UID = fbUser.UserId
        };

        // Set first so its UID can drive the lookup; if the lookup fails, User.Instance keeps this
        // Firebase-built record.
        User.Instance = user;

        DatabaseHandler dataHand = new DatabaseHandler();

        try
        {
            // A null result becomes an exception, so it shares the catch with lookup errors and
            // ends as "DataNullFacebook".
            User.Instance = await dataHand.GetUserDataTask(User.Instance.UID) ?? throw new Exception("DataNull");
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
            _status = "DataNullFacebook";
            _message = "DataNull";
            return;
        }
        _status = "Success";
        _message = string.Empty;
    }

    IEnumerator WaitTask(Task task)
    {
        var waiter = new WaitForAction(task);
        yield return waiter;
        // A faulted task is only logged, and the callback still receives whatever _status and
        // _message hold.
        if (waiter.Task.IsFaulted)
            Debug.LogException(waiter.Task.Exception.InnerException);
        else
            Debug.Log("Complete task");
        if (_callback != null)
            _callback(_status, _message);
    }

}
