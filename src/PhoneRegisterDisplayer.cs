/*
 * Runs the phone sign-in screen in two steps: it sends an SMS to the dial code plus the typed
 * number, then submits the received code. Each step shows the preloader and passes OnCallBackAuth
 * to a new PhoneAuthServices instance. The callback hides the preloader and, depending on the
 * status, shows an error popup, moves to the code-entry panel, opens profile creation, or loads
 * the main scene after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class PhoneRegisterDisplayer : MonoBehaviour
{
    public UILoginSceneController UI_Controller;
    public ReadJsonCountryData ReadJsonControl;
    public TMP_InputField Phonenumber_Input_Field;
    public Button Resgister_Button;
    public TMP_InputField OTP_Input_Field;
    public Button SubmitOTP_Button;
    string _phoneNumber;
    string _otpCode;
    MNPopup _popup;
    public void SendSmsButton()
    {
        MNP.ShowPreloader(ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.System), ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.PleaseWait));
        // The dial code is prefixed with no separator, so a dial code of "+1" and a typed
        // "5550100" give "+15550100".
        _phoneNumber = ReadJsonControl.GetDialCode() + Phonenumber_Input_Field.text;
        PhoneAuthServices auth = new PhoneAuthServices();
        auth.SendSms(_phoneNumber, OnCallBackAuth);
    }
    public void SubnitOTPButton()
    {
        MNP.ShowPreloader(ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.System), ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.PleaseWait));
        _otpCode = OTP_Input_Field.text;
        PhoneAuthServices auth = new PhoneAuthServices();
        // A PhoneAuthServices instance separate from the one in the SMS step handles verification,
        // and only the typed code is passed to it.
        auth.VerifyPhonenumber(_otpCode, OnCallBackAuth);
    }
    void OnCallBackAuth(string status, string message)
    {
        switch (status)
        {
            case "Success":
                Debug.Log(status + " -> --------" + message);
                LoadScene("Main");
                break;

            case "Error":
                Debug.Log(status + " -> " + message);
                MNP.HidePreloader();
                _popup = new MNPopup(ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.System), message);
                _popup.AddAction(ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.Ok), () => { });
                _popup.Show();
                break;

            case "SendSms":
                MNP.HidePreloader();
                UI_Controller.PhoneRegisterFunc("ok");
                // Focusing the code field after the panel switch lets the user type the received
                // code right away.
                OTP_Input_Field.ActivateInputField();
                break;

            case "DataNull":
                MNP.HidePreloader();
                UI_Controller.CreateUserProfileFunc("Phone");
                Debug.Log("Create User Data normal");
                break;

            case "DataNullSms":
                MNP.HidePreloader();
                // "DataNull" and "DataNullSms" differ only in the mode string handed to
                // CreateUserProfileFunc: "Phone" versus "PhoneSms".
                UI_Controller.CreateUserProfileFunc("PhoneSms");
                Debug.Log("Create User Data sms");
                break;

            default:
                MNP.HidePreloader();
                Debug.Log("Default");
                _popup = new MNPopup(ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.System), message);
                _popup.AddAction(ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.Ok), () => { });
                _popup.Show();
                break;
        }
    }
    public void LoadScene(string scenename)
    {
        StartCoroutine(LoadNextScence(scenename));
    }
    IEnumerator LoadNextScence(string scenename)
    {
        // The preloader stays shown through the half-second wait and is hidden just before the
        // scene loads.
        yield return new WaitForSeconds(0.5f);
        MNP.HidePreloader();
        SceneManager.LoadScene(scenename);
    }
}
