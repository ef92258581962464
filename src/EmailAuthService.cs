/*
 * Wraps Firebase email and password authentication: registration with a verification email,
 * resending that email, password reset, and sign-in followed by a profile lookup. Each public
 * entry point stores its callback and inputs in fields, starts an async method through a coroutine
 * on StaticCoroutine.Instance, and WaitTask invokes the callback once the task has been waited on.
 * The async methods report only through the shared _status and _message fields, so one instance
 * should carry one request at a time. The login screen switches on the status strings "Success",
 * "Error", "VerifyEmail" and "DataNull".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase;
using Firebase.Auth;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

public class EmailAuthService : IAuth
{
    FirebaseAuth auth;
    FirebaseUser fbUser;
    FirebaseException fbEx;
    string _status;
    string _message;
    bool _isSccess;
    string _email;
    string _passwrod;
    public delegate void ResponseCallback(string status, string message);

    public ResponseCallback _callback = null;
    public EmailAuthService()
    {
        auth = FirebaseAuth.DefaultInstance;
    }
    public EmailAuthService(string email, string password)
    {
        auth = FirebaseAuth.DefaultInstance;
        _email = email;
        _passwrod = password;
    }
    public bool IsSuccess()
    {
        return _isSccess;
    }
    public void Register()
    {

    }
    public void Register(string email, string password, ResponseCallback callback)
    {
        _callback = callback;
        _email = email;
        _passwrod = password;
        StaticCoroutine.Instance.StartCoroutine(WaitTask(RegisterAsyncTask(email, password)));
    }
    async Task RegisterAsyncTask(string email, string password)
    {
        auth = FirebaseAuth.DefaultInstance;
        try
        {
            await auth.CreateUserWithEmailAndPasswordAsync(email, password);
        }
        catch (System.Exception ex)
        {
            _status = "Error";
            // FirebaseErrorException.GetErrorMessage turns the inner exception of the caught one
            // into the message shown to the user. Returning here also stops the verification step
            // from running when account creation fails.
            _message = FirebaseErrorException.GetErrorMessage(ex.InnerException);
            Debug.Log("Exception");
            return;
        }
        // After a successful creation the new account is the current user, so the verification
        // email goes to it. If that send fails, the callback gets "Error" even though the account
        // already exists.
        fbUser = auth.CurrentUser;
        try
        {
            await fbUser.SendEmailVerificationAsync();
        }
        catch (System.Exception ex)
        {
            _status = "Error";
            _message = FirebaseErrorException.GetErrorMessage(ex.InnerException);
            Debug.Log("Exception");
            return;
        }
        _status = "Success";
        _message = "Sent Verify Email.";
    }
    public void ResendEmailVerify(string email, ResponseCallback callback)
    {
        _callback = callback;
        StaticCoroutine.Instance.StartCoroutine(WaitTask(ResendEmailVerifyTaskAsync(email)));
    }
    async Task ResendEmailVerifyTaskAsync(string email)
    {
        auth = FirebaseAuth.DefaultInstance;
        // Verification is resent to whichever user the default auth instance holds as current.
        fbUser = auth.CurrentUser;
        try
        {
            await fbUser.SendEmailVerificationAsync();
        }
        catch (System.Exception ex)
        {
            _status = "Error";
            _message = FirebaseErrorException.GetErrorMessage(ex.InnerException);
            Debug.Log("Exception");
            return;
        }
        _status = "Success";
        _message = "Resend Verify Email.";
    }
    IEnumerator WaitTask(Task task)
    {
        WaitForAction waiter = new WaitForAction(task);
        yield return waiter;
        if (waiter.Task.IsFaulted)
        {
            Debug.LogException(waiter.Task.Exception.InnerException);
        }
        else
        {
            Debug.Log("Complete task");
        }
        if (_callback != null)
        {
            _callback(_status, _message);
        }
    }
    async Task SigninAsnyceTask()
    {
        auth = FirebaseAuth.DefaultInstance;
        try
        {
            fbUser = await auth.SignInWithEmailAndPasswordAsync(_email, _passwrod);
        }
        catch (System.Exception ex)
        {
            _status = "Error";
            _message = FirebaseErrorException.GetErrorMessage(ex.InnerException);
            Debug.Log("Exception");
            return;
        }
        Debug.Log(fbUser.Email);
        // A provisional User built only from the Firebase account, with empty name fields, becomes
        // User.Instance before the verification check. The "VerifyEmail" and "DataNull" outcomes
        // therefore leave this provisional user in place.
        User user = new User();
        user.AvatarUrl = string.Empty;
        user.Call = fbUser.PhoneNumber;
        user.DisplayName = string.Empty;
        user.Email = fbUser.Email;
        user.Name = string.Empty;
        user.SurName = string.Empty;
        user.UID = fbUser.UserId;
        User.Instance = user;
        if (!fbUser.IsEmailVerified)
        {
            _status = "VerifyEmail";
            _message = "Email is not verified -> " + fbUser.Email;
            return;
        }
        DatabaseHandler db = new DatabaseHandler();
        try
        {
            // A null result is turned into an exception, so a missing record and a failed lookup
            // both end in status "DataNull". User.Instance is replaced only when a record comes
            // back.
            User.Instance = await db.GetUserDataTask(fbUser.UserId) ?? throw new System.Exception("DataNull");
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
            _status = "DataNull";
            _message = "DataNull";
            return;
        }
        _status = "Success";
        _message = string.Empty;
        Debug.Log("Name " + User.Instance.Name);
        Debug.Log("Surname " + User.Instance.SurName);
        Debug.Log("UID " + User.Instance.UID);
    }
    public void SendResetPassword(string email, ResponseCallback callback)
    {
        _callback = callback;
        _email = email;
        StaticCoroutine.Instance.StartCoroutine(WaitTask(SendResetPasswordAsyncTask()));
    }
    async Task SendResetPasswordAsyncTask()
    {
        auth = FirebaseAuth.DefaultInstance;
        try
        {
            await auth.SendPasswordResetEmailAsync(_email);
            // The status is set inside the try, after the await, so it changes only when the reset
            // email request completes without throwing.
            _status = "Success";
            _message = "Reset password send to " + _email;
        }
        catch (System.Exception ex)
        {
            _status = "Error";
            _message = FirebaseErrorException.GetErrorMessage(ex.InnerException);
            Debug.Log("Exception");
            return;
        }

    }
    public void SignIn()
    {

    }
    public void SignIn(string email, string password, ResponseCallback callback)
    {
        _callback = callback;
        _email = email;
        _passwrod = password;
        // The credentials go into fields because the sign-in task reads _email and _passwrod
        // instead of taking parameters.
        StaticCoroutine.Instance.StartCoroutine(WaitTask(SigninAsnyceTask()));
    }
}
