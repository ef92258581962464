/*
 * Hosts the profile screen and switches between its default, edit and language sub-views. Each
 * Open method opens this view, hides all three sub-views, then opens only the requested one. It
 * registers itself with ProfileController during setup. It shows the edit button only while a user
 * exists, checked every frame. On logout it signs out first when a user is logged in, then loads
 * the login scene.
 */
using Core.System;
using Sirenix.Utilities;
using SWork.Unity.Extension;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ProfileView : CanvasGroupUI,IView
{
    [Header("View")]
    public ProfileIndexView DefaultView;
    public EditProfileView EditView;
    public LanguageSettingView LanguageView;

    [Header("Language")] 
    public LanguageSetting Setting;

    [Header("Button")]
    public Button EditButton;
    public Button LogoutButton;

    protected override void OnSetup()
    {
        base.OnSetup();
        ProfileController.Controller.SetView(this);
    }

    public void OpenHome()
    {
        UIController.Instance.OpenHome();
    }

    private void LateUpdate()
    {
        // Checked every frame, so the button appears or disappears as soon as User.Instance
        // changes.
        EditButton.gameObject.SetActive((User.Instance != null));
    }

    private void HideAllSubView()
    {
        DefaultView.Hide();
        EditView.Hide();
        LanguageView.Hide();
    }

    public void OpenEditProfile()
    {
        Open();
        HideAllSubView();
        EditView.Open();
    }
    
    public void SubmitEditProfile()
    {
        Debug.Log("Submit edit !");
    }

    public void OpenDefaultProfile()
    {
        Open();
        HideAllSubView();
        DefaultView.Open();
    }

    public void OpenLanguageSelector()
    {
        Open();
        HideAllSubView();
        LanguageView.Open(Setting);
    }

    public void Logout()
    {
        if(User.IsUserLogin())
        {
            DatabaseHandler.Instance.SignOut((result) =>
            {
                // The login scene loads from the sign-out callback, whatever result that callback
                // reports.
                LoadLoginScene();
            });
        }
        else
        {
            LoadLoginScene();
        }
    }

    private void LoadLoginScene()
    {
        SceneManager.LoadSceneAsync("Login_Scene_New");
    }
}
