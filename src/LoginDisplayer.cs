/*
 * Drives the login screen: it validates the typed email and password, starts an email or Facebook
 * sign-in, and routes the returned status string to a popup, a verification or profile-creation
 * panel, or a delayed scene load. Both sign-in paths report through OnCallBackAuth, whose cases
 * must match the status strings the services emit. The preloader shown when a request starts is
 * hidden by each non-success callback branch, and on success by the scene-load coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using Firebase.Auth;
using Firebase.Database;

public class LoginDisplayer : MonoBehaviour
{
    public UILoginSceneController UI_Controller;
    public TMP_InputField EmailField;
    public TMP_InputField PasswordField;
    public Button Button_Login;
    MNPopup _popup;
    void Start()
    {

    }
    public string email = "usertest@test.example";
    public string password = "YOUR_TEST_PASSWORD";
    public void Login()
    {
        // The preloader goes up before validation, so a failed check has to hide it again before
        // returning.
        MNP.ShowPreloader(ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.System), ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.PleaseWait));
        if (!Valid())
        {
            MNP.HidePreloader();
            return;
        }
        EmailAuthService auth = new EmailAuthService(EmailField.text, PasswordField.text);
        auth.SignIn(EmailField.text, PasswordField.text, OnCallBackAuth);
    }
    public void FacebookLogin()
    {
        // No preloader is shown before the Facebook flow, although each non-success callback
        // branch hides one.
        FacebookAuthServices auth = new FacebookAuthServices();
        auth.FacebookLogin(OnCallBackAuth);
    }
    void OnCallBackAuth(string status, string message)
    {
        switch (status)
        {
            case "Success":
                Debug.Log(status + " -> --------" + message);
                // The preloader stays visible here, and LoadNextScence hides it after the
                // half-second wait.
                LoadScene("Main");
                break;

            case "Error":
                Debug.Log(status + " -> " + message);
                MNP.HidePreloader();
                _popup = new MNPopup(ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.System), message);
                _popup.AddAction(ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.Ok), () => { });
                _popup.Show();
                break;

            case "VerifyEmail":
                MNP.HidePreloader();
                UI_Controller.EmailVertifyText.text = EmailField.text;
                UI_Controller.LoginFunc("VerifyEmail");
                break;

            case "DataNull":
                MNP.HidePreloader();
                UI_Controller.CreateUserProfileFunc("Email");
                Debug.Log("Create User Data");
                break;

                case "DataNullFacebook":
                MNP.HidePreloader();
                // The profile object is activated and its Facebook data initialised before the
                // panel switch. The panel is then opened in "Email" mode, as in the plain
                // "DataNull" case.
                UI_Controller.CreateUserProfile.gameObject.SetActive(true);
                UI_Controller.CreateUserProfile.gameObject.GetComponent<CreateUserDataDisplayer>().IntitialFacebookData();
                UI_Controller.CreateUserProfileFunc("Email");
                Debug.Log("Create User Data");
                break;

            default:
                MNP.HidePreloader();
                Debug.Log("Default");
                // Unrecognised statuses use a literal "System" title instead of the localised
                // title used in the "Error" case.
                _popup = new MNPopup("System", message);
                _popup.AddAction(ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.Ok), () => { });
                _popup.Show();
                break;
        }
    }
    public void LoadScene(string scenename)
    {
        StartCoroutine(LoadNextScence(scenename));
    }
    public void LoadSkip(string scenename)
    {
        MNP.ShowPreloader(ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.System), ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.PleaseWait));
        StartCoroutine(LoadNextScence(scenename));
    }
    IEnumerator LoadNextScence(string scenename)
    {
        // LoadScene and LoadSkip both end here. The delay runs with the preloader still shown, and
        // the preloader is hidden just before the scene is loaded.
        yield return new WaitForSeconds(0.5f);
        MNP.HidePreloader();
        SceneManager.LoadScene(scenename);
    }
    bool PasswordValid(string text)
    {
        if (!InputValid.EmptyValid(text, ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.Password)))
        {
            return false;
        }
        if (!InputValid.LanguageValid(text, ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.Password)))
        {
            return false;
        }
        if (!InputValid.SymbolValid(text, ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.Password)))
        {
            return false;
        }
        // The checks run in order and stop at the first failure: empty, language, symbol, then
        // length with bounds 6 and 12. A password that fails both the symbol and length checks is
        // reported only for the symbol.
        if (!InputValid.MiniMaxValid(text, 6, 12, ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.Password)))
        {
            return false;
        }
        return true;
    }
    bool EmailValid(string text)
    {
        if (!InputValid.EmptyValid(text, ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.Email)))
        {
            return false;
        }
        if (!InputValid.EmailValid(text, ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.Email)))
        {
            return false;
        }
        return true;
    }
    bool Valid()
    {
        // The email is validated before the password, and an invalid email returns before the
        // password is checked at all.
        if (!EmailValid(EmailField.text))
        {

            return false;
        }
        if (!PasswordValid(PasswordField.text))
        {
            return false;
        }
        return true;
    }
    public void SignOut()
    {
        FirebaseAuth auth = FirebaseAuth.DefaultInstance;
        auth.SignOut();
    }
}
