using System.Collections;
using SWork.Unity.Extension;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The create-profile screen: checks the fields, takes an optional photo from the gallery and saves
/// the profile of the signed-in User.Instance through CreateUserDataService.
/// </summary>
public class CreateUserDataDisplayer : MonoBehaviour
{
    public TMP_InputField DisplayNameField;
    public TMP_InputField NameField;
    public TMP_InputField SurnameField;
    public TMP_InputField EmailField;
    public TMP_InputField PhoneField;
    public RawImageLoader ProfileImage;
    string _photoPath;
    MNPopup _popup;

    /// <summary>
    /// Fills the fields with what Facebook gave: name, e-mail and picture.
    /// </summary>
    public void IntitialFacebookData()
    {
        if (User.Instance == null)
            return;
        DisplayNameField.text = User.Instance.DisplayName.SafeNull();
        EmailField.text = User.Instance.Email.SafeNull();
        PhoneField.text = User.Instance.Call.SafeNull();
        ProfileImage.SetImage(User.Instance.AvatarUrl.SafeNull());
    }

    public void UploadImageFromGallery()
    {
        NativeGallery.GetImageFromGallery(SetImagePath, "Select profile image", "image/*", 512);
    }

    /// <summary>
    /// A cancelled pick gives no path, so no photo is uploaded.
    /// </summary>
    void SetImagePath(string path)
    {
        _photoPath = string.IsNullOrEmpty(path) ? null : path;
        if (_photoPath != null)
            ProfileImage.SetImage(FileOS.GetDevicePrefixKeyword() + _photoPath);
    }

    public void Submit()
    {
        MNP.ShowPreloader(ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.System), ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.PleaseWait));
        if (!Valid())
        {
            MNP.HidePreloader();
            return;
        }
        // UID, avatar, e-mail and phone start from the signed-in account; the fields override them.
        User user = new User()
        {
            UID = User.Instance?.UID,
            AvatarUrl = User.Instance?.AvatarUrl.SafeNull() ?? string.Empty,
            DisplayName = DisplayNameField.text,
            Name = NameField.text,
            SurName = SurnameField.text,
            Email = TextOr(EmailField, User.Instance?.Email),
            Call = TextOr(PhoneField, User.Instance?.Call)
        };
        CreateUserDataService service = new CreateUserDataService();
        service.CreateUserData(user, _photoPath, OnCallBack);
    }

    string TextOr(TMP_InputField field, string other)
    {
        return string.IsNullOrEmpty(field.text) ? other.SafeNull() : field.text;
    }

    void OnCallBack(string status, string message)
    {
        Debug.Log(status + " -> " + message);
        if (status == "Success")
        {
            StartCoroutine(LoadNextScence("Main"));
            return;
        }
        MNP.HidePreloader();
        _popup = new MNPopup(ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.System), message);
        _popup.AddAction(ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.Ok), () => { });
        _popup.Show();
    }

    IEnumerator LoadNextScence(string scenename)
    {
        yield return new WaitForSeconds(0.5f);
        MNP.HidePreloader();
        SceneManager.LoadScene(scenename);
    }

    /// <summary>
    /// Checks stop at the first failure; names must not be empty or hold symbols, and an e-mail,
    /// when typed, must be well formed.
    /// </summary>
    bool Valid()
    {
        return NameValid(DisplayNameField.text, ErrorMessage.ErrorMessages.User)
            && NameValid(NameField.text, ErrorMessage.ErrorMessages.Name)
            && NameValid(SurnameField.text, ErrorMessage.ErrorMessages.Surname)
            && (string.IsNullOrEmpty(EmailField.text)
                || InputValid.EmailValid(EmailField.text, ErrorMessage.GetMessage(ErrorMessage.ErrorMessages.Email)));
    }

    bool NameValid(string text, ErrorMessage.ErrorMessages type)
    {
        return InputValid.EmptyValid(text, ErrorMessage.GetMessage(type))
            && InputValid.UserNameValid(text, ErrorMessage.GetMessage(type));
    }
}
