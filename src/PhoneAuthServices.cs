/*
 * Signs in with a phone number through Firebase phone auth in two steps. SendSms asks Firebase to
 * verify the number and stores the verification id and resend token. Later, VerifyPhonenumber
 * signs in with the code the user typed. When Firebase verifies the number on its own, the
 * completion callback stores the credential and starts sign-in straight away. SigninAsnyceTask
 * runs as a coroutine through WaitTask and writes _status and _message, which WaitTask passes to
 * the callback last given to SendSms or VerifyPhonenumber. The verification id, credential and
 * resend token are static, so every instance shares them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase;
using Firebase.Auth;
using UnityEngine;

public class PhoneAuthServices : IAuth {
    Firebase.Auth.FirebaseAuth auth;
    Firebase.Auth.FirebaseUser fbUser;
    Firebase.Auth.PhoneAuthProvider _authPhone;
    Firebase.FirebaseException fbEx;
    /// <summary>
    /// Static so a credential from auto-verification reaches SigninAsnyceTask; it is cleared after
    /// each attempt.
    /// </summary>
    static Firebase.Auth.Credential _credential;
    string _status;
    string _message;
    /// <summary>
    /// Passed to VerifyPhoneNumber as its auto-verification timeout in milliseconds, so ten
    /// seconds.
    /// </summary>
    const int _timeout = 10000;
    string _phoneNumber;
    /// <summary>
    /// Verification id from the code-sent callback, combined with the typed code in
    /// SigninAsnyceTask.
    /// </summary>
    static string _id;
    string _verifyCode;
    static string _smsStatus;
    static Firebase.Auth.ForceResendingToken _token;

    public ResponseCallback _callback;

    public delegate void ResponseCallback (string status, string message);

    public PhoneAuthServices () {
    }
    /// <summary>
    /// Parameterless overload used by auto-verification; it keeps the callback from SendSms and
    /// leaves _verifyCode unchanged.
    /// </summary>
    public void VerifyPhonenumber () {
        StaticCoroutine.Instance.StartCoroutine (WaitTask (SigninAsnyceTask ()));
    }

    /// <summary>
    /// Entry point for a typed code; it needs _id from an earlier SendSms unless a credential is
    /// already stored.
    /// </summary>
    public void VerifyPhonenumber (string verifyCode, ResponseCallback callback) {
        _callback = callback;
        _verifyCode = verifyCode;
        StaticCoroutine.Instance.StartCoroutine (WaitTask (SigninAsnyceTask ()));
    }

    public void SendSms (string phonenumber, ResponseCallback callback) {
        _callback = callback;
        _phoneNumber = phonenumber;
        auth = FirebaseAuth.DefaultInstance;
        _authPhone = Firebase.Auth.PhoneAuthProvider.GetInstance (auth);
        // The stored resend token is passed back so a second send can reuse it.
        _authPhone.VerifyPhoneNumber (
            _phoneNumber,
            _timeout,
            _token,
            (Credential credential) => {
                _credential = credential;
                VerifyPhonenumber ();
            },
            (string error) => {
                _status = "Error";
                _message = error;
                Debug.Log (error);
                if (_callback != null)
                    _callback (_status, _message);
            },
            (string id, ForceResendingToken token) => {
                _id = id;
                _token = token;
                _smsStatus = "Sms";
                _status = "SendSms";
                _message = "Success Send Sms.";
                Debug.Log (_message);
                if (_callback != null)
                    _callback (_status, _message);
            },
            (string id) => {

            }
        );
    }

    public async Task SigninAsnyceTask () {
        this.auth = FirebaseAuth.DefaultInstance;
        this._authPhone = Firebase.Auth.PhoneAuthProvider.GetInstance (this.auth);

        Debug.Log ("ID :" + _id + " VerifyCode : " + this._verifyCode);
        // A credential left over from auto-verification takes precedence over the typed code; it
        // serves one sign-in attempt, so a mistyped code can be typed again.
        if (PhoneAuthServices._credential == null)
            PhoneAuthServices._credential = this._authPhone.GetCredential (PhoneAuthServices._id, this._verifyCode);

        try {

            // Uses whichever credential is stored, either from auto-verification or built just
            // above from the id and code.
            this.fbUser = await this.auth.SignInWithCredentialAsync (PhoneAuthServices._credential);

        } catch (Exception ex) {
            _status = "Error";
            _message = FirebaseErrorException.GetErrorMessage (ex.InnerException);
            Debug.Log ("Exception");
            return;
        } finally {
            PhoneAuthServices._credential = null;
        }

        User user = new User () {
            AvatarUrl = string.Empty,
            Call = fbUser.PhoneNumber,
            DisplayName = fbUser.DisplayName,
            Email = fbUser.Email,
            Name = string.Empty,
            SurName = string.Empty,
            UID = fbUser.UserId
        };

        User.Instance = user;

        DatabaseHandler dataHand = new DatabaseHandler ();

        try {
            // A null record is thrown as an exception, so it ends in "DataNullSms" just like a
            // lookup error.
            User.Instance = await dataHand.GetUserDataTask (User.Instance.UID) ?? throw new Exception ("DataNull");
        } catch (Exception ed) {
            Debug.Log (ed.Message);
            _status = "DataNullSms";
            _message = "DataNull";
            return;
        }

        _status = "Success";
        _message = "Success Phone Register";
    }

    IEnumerator WaitTask (Task task) {
        var waiter = new WaitForAction (task);
        yield return waiter;
        if (waiter.Task.IsFaulted)
            Debug.LogException (waiter.Task.Exception.InnerException);
        else
            Debug.Log ("Complete task");
        if (_callback != null)
            _callback (_status, _message);
    }

    public void Register () {
    }

    public bool IsSuccess () {
        // Only "Success" counts; "DataNullSms" fails here even though the Firebase sign-in itself
        // succeeded.
        return _status == "Success";
    }

    public void SignIn () {
    }
}
