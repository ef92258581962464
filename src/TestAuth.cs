/*
 * Exercises Firebase email, credential and custom-token sign-in by hand. InitializeFirebase
 * subscribes to the default auth instance's state and ID-token events, and AuthStateChanged keeps
 * the user field in step with the signed-in user. In Update, the Up arrow runs a credential
 * sign-in with the fixed email and password, and Space fetches the current user's ID token into
 * custom_token. IdTokenChanged saves custom_token to PlayerPrefs under "token", and
 * CustomTokenSign reads it back to sign in. Each async call continues with ContinueWith and only
 * logs its outcome.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Auth;

/// <summary>
/// Manual login test helper. Start initializes Firebase auth, then switches scenes.
/// </summary>
public class TestAuth : MonoBehaviour {
    FirebaseAuth auth;
    FirebaseAuth otherAuth;
    FirebaseUser user;
    bool fetchingToken = false;
    string email = "tester@mail.example";
    string password = "YOUR_PASSWORD";
    /// <summary>
    /// Holds the last ID token from GetToken; IdTokenChanged saves it and CustomTokenSign reloads
    /// it.
    /// </summary>
    string custom_token;
    protected Dictionary<string, FirebaseUser> userByAuth = new Dictionary<string, FirebaseUser> ();

    public void Start () {
        InitializeFirebase ();
        UnityEngine.SceneManagement.SceneManager.LoadScene ("Login_Scene");
    }

    void InitializeFirebase () {
        auth = FirebaseAuth.DefaultInstance;
        auth.StateChanged += AuthStateChanged;
        auth.IdTokenChanged += IdTokenChanged;
        // Called once by hand so a user who is already signed in when the handlers attach gets
        // recorded.
        AuthStateChanged (this, null);
    }

    void IdTokenChanged (object sender, System.EventArgs eventArgs) {
        // Saves whatever custom_token holds at that moment, which comes from the last GetToken or
        // CustomTokenSign, not from this event.
        PlayerPrefs.SetString ("token", this.custom_token);
        FirebaseAuth senderAuth = sender as FirebaseAuth;
        // The token preview is skipped while GetToken is running; fetchingToken is set there and
        // reset when its token task ends.
        if (senderAuth == auth && senderAuth.CurrentUser != null && !fetchingToken) {
            // The token is requested without forcing a refresh, and only its first eight
            // characters are logged.
            senderAuth.CurrentUser.TokenAsync (false).ContinueWith (
                task => Debug.Log (String.Format ("Token[0:8] = {0}", task.Result.Substring (0, 8))));
        }
    }

    private void Update () {
        if (Input.GetKeyDown (KeyCode.UpArrow)) {
            // The Up arrow uses the credential path (SignInCre), not SignIn.
            SignInCre (email, password);
        }
        if (Input.GetKeyDown (KeyCode.Space)) {
            GetToken ();
        }
    }

    void AuthStateChanged (object sender, System.EventArgs eventArgs) {
        if (this.auth.CurrentUser != null)
            Debug.Log (this.auth.CurrentUser.Email);
        // Runs only when the user changed. For example, null to A logs a sign-in, A to null logs a
        // sign-out, and A to B logs only the sign-in of B.
        if (auth.CurrentUser != user) {
            // The first test is already known true inside this block, so signedIn reduces to
            // CurrentUser being non-null.
            bool signedIn = user != auth.CurrentUser && auth.CurrentUser != null;
            if (!signedIn && user != null) {
                Debug.Log ("Signed out " + user.UserId);
            }
            user = auth.CurrentUser;
            if (signedIn) {
                Debug.Log ("Signed in " + user.Email + " UID :" + user.UserId);
            }
        }
    }

    void CreateUserWithEmail (string email, string password) {
        // Cancellation is checked before faults, and Result is read only when neither happened.
        auth.CreateUserWithEmailAndPasswordAsync (email, password).ContinueWith (task => {
            if (task.IsCanceled) {
                Debug.LogError ("CreateUserWithEmailAndPasswordAsync was canceled.");
                return;
            }
            if (task.IsFaulted) {
                Debug.LogError ("CreateUserWithEmailAndPasswordAsync encountered an error: " + task.Exception);
                return;
            }

            FirebaseUser newUser = task.Result;
            Debug.Log ("Success Create User With Email : " + newUser.Email + " UID : " + newUser.UserId);
        });
    }

    /// <summary>
    /// Registers the fixed email and password held in the fields.
    /// </summary>
    public void StartRegisterEmail () {
        CreateUserWithEmail (email, password);
    }

    public void SignIn (string email, string password) {
        auth.SignInWithEmailAndPasswordAsync (email, password).ContinueWith (task => {
            if (task.IsCanceled) {
                Debug.LogError ("SignInWithEmailAndPasswordAsync was canceled.");
                return;
            }
            if (task.IsFaulted) {
                Debug.LogError ("SignInWithEmailAndPasswordAsync encountered an error: " + task.Exception);
                return;
            }

            FirebaseUser newUser = task.Result;
            Debug.LogFormat ("User signed in successfully: {0} ({1})",
                newUser.DisplayName, newUser.UserId);
        });
    }

    /// <summary>
    /// Same outcome as SignIn, reached through an EmailAuthProvider credential and
    /// SignInWithCredentialAsync.
    /// </summary>
    public void SignInCre (string email, string password) {
        Firebase.Auth.Credential credential = EmailAuthProvider.GetCredential (email, password);
        this.auth.SignInWithCredentialAsync (credential).ContinueWith (task => {
            if (task.IsCanceled) {
                Debug.LogError ("SignInWithCredentialAsync was canceled.");
                return;
            }
            if (task.IsFaulted) {
                Debug.LogError ("SignInWithCredentialAsync encountered an error: " + task.Exception);
                return;
            }

            FirebaseUser newUser = task.Result;
            Debug.LogFormat ("User signed in successfully: {0} ({1})",
                newUser.DisplayName, newUser.UserId);
        });
    }

    public void CustomTokenSign () {
        // Reloads the token that IdTokenChanged saved under "token" and also keeps it in
        // custom_token.
        custom_token = PlayerPrefs.GetString ("token");
        this.auth.SignInWithCustomTokenAsync (custom_token).ContinueWith (task => {
            if (task.IsCanceled) {
                Debug.LogError ("SignInWithCustomTokenAsync was canceled.");
                return;
            }
            if (task.IsFaulted) {
                Debug.LogError ("SignInWithCustomTokenAsync encountered an error: " + task.Exception);
                return;
            }

            FirebaseUser newUser = task.Result;
            Debug.LogFormat ("User signed in successfully: {0} ({1})",
                newUser.DisplayName, newUser.UserId);
        });
    }

    public void GetToken () {
        // Without a signed-in user, nothing is requested and fetchingToken stays unchanged.
        if (this.auth.CurrentUser == null) {
            Debug.Log ("Not signed in, unable to get token.");
            return;
        }
        fetchingToken = true;
        this.auth.CurrentUser.TokenAsync (false).ContinueWith (task => {
            // Reset before any checks, so a cancelled or failed request also lets IdTokenChanged
            // log previews again.
            fetchingToken = false;
            if (task.IsCanceled) {
                Debug.LogError ("TokenAsync was canceled.");
                return;
            }
            if (task.IsFaulted) {
                Debug.LogError ("TokenAsync encountered an error: " + task.Exception);
                return;
            }

            string idToken = task.Result;
            // This ID token is what IdTokenChanged later saves and CustomTokenSign sends as a
            // custom token.
            custom_token = idToken;
            Debug.Log ("Token received");
        });

    }
}
