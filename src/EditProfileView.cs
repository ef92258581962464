/*
 * Edits the signed-in user's profile: on open it fills the inputs from User.Instance and shows the
 * current avatar. Submit builds a new User from the inputs and the picked photo path and sends it
 * through DatabaseHandler.Instance.EditUser. The send runs as a coroutine-backed promise that
 * resolves true when the server callback arrives within ten seconds of frame time, and false on
 * timeout. The chain then logs the result, re-enables the submit button and resets the progress
 * animation, and its Finally returns to the default profile view. _imgPath is shared: the gallery
 * picker sets it, and both the user builder and the upload read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.System;
using RSG;
using Sirenix.OdinInspector;
using SWork.Unity.Extension;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class EditProfileView : CanvasUI
{
    [Header("Component")]
    public Button SubmitButton;
    public Animator ProgressAnimation;
    public string ProgressStateName;

    [Header("Edit")]
    public RawImageLoader UploadImage;
    [ShowInInspector]
    private string _imgPath;
    public InputField InputUsername;
    public InputField InputDisplayName;
    public InputField InputName;
    public InputField InputSurname;
    public InputField InputEmail;
    public InputField InputPhoneNumber;
    
    protected override void OnOpen()
    {
        base.OnOpen();
        // Clearing the path on every open means a reopened view keeps no photo picked in an
        // earlier session.
        _imgPath = string.Empty;
        UploadImage.SetImage(User.Instance?.AvatarUrl ?? string.Empty);
        SubmitButton.interactable = true;
        ProgressAnimation.Play("Default");
        FillInputWithUserData(User.Instance);
    }
    
    public void Submit()
    {
        // The button stays disabled until FinishPusingData runs, so a second submit can't start
        // while one is in flight.
        SubmitButton.interactable = false;
        ProgressAnimation.Play(ProgressStateName);
        Promises.Coroutine<bool>((promise)=> PushingEditData(promise,GenerateUserFromEditField()))
            .Then(updateResult =>
        {
            PushNotification(updateResult);
            return updateResult;
        }).Then(updateResult => FinishPusingData(updateResult))
            .Then((updateResult) =>
            {
                
            }).Finally((() =>
            {
                // Runs whether the chain resolved or was rejected, so the editor closes in both
                // cases.
                ProfileController.Controller.OpenDefaultView();
            }));
      
    }

    private bool FinishPusingData(bool updateResult)
    {
        SubmitButton.interactable = true;
        ProgressAnimation.Play("Default");
        return updateResult;
    }

    private void PushNotification(bool updateResult)
    {
        Debug.LogWarning("Implement push notification please , result = " + updateResult);
    }

    /// <summary>
    /// Builds the new user from the fields; the avatar comes from the picked path, not from the
    /// stored URL, and is null when no photo was picked, so the current avatar is kept.
    /// </summary>
    private User GenerateUserFromEditField()
    {
        User newData = new User();
        // The UID is copied from the current user, not from the username field, so text typed in
        // that field is never sent.
        newData.UID = User.Instance?.UID.SafeNull() ?? string.Empty;
        newData.Name = InputName.text.SafeNull();
        newData.SurName = InputSurname.text.SafeNull();
        newData.AvatarUrl= string.IsNullOrEmpty(_imgPath) ? null : _imgPath;
        newData.DisplayName = InputDisplayName.text.SafeNull();
        newData.Call = InputPhoneNumber.text.SafeNull();
        newData.Email = InputEmail.text.SafeNull();
        return newData;
    }

    private void FillInputWithUserData(User user)
    {
        InputUsername.text = user?.UID.SafeNull() ?? string.Empty;
        InputDisplayName.text = user?.DisplayName.SafeNull() ?? string.Empty;
        InputName.text = user?.Name.SafeNull() ?? string.Empty;
        InputSurname.text = user?.SurName.SafeNull() ?? string.Empty;
        InputPhoneNumber.text = user?.Call.SafeNull() ?? string.Empty;
        InputEmail.text = user?.Email.SafeNull() ?? string.Empty;
    }


    private IEnumerator PushingEditData(Promise<bool> promise,User newUser)
    {
        bool serverResponsed = false;
        // An empty path is passed on as null, so EditUser gets no file path.
        string filepath = (_imgPath.Equals(string.Empty) || _imgPath == null) ? null : _imgPath;
        DatabaseHandler.Instance.EditUser(User.Instance,newUser,filepath,(editUser) =>
        {
            serverResponsed = true;
        });
        // The wait counts frame time from Time.deltaTime; at 30 frames a second the ten-second
        // limit is about 300 frames.
        var timer = new UnityTimer(10);
        while (serverResponsed==false && timer.IsExpire() == false)
        {
            timer.Update(Time.deltaTime);
            yield return null;
            // Progress is elapsed time over target time; 2.5 of 10 seconds reports 0.25.
            promise.ReportProgress(timer.PassedTime/timer.TargetTime);
        }
        // True means only that the callback came before the timer ran out; the edited user the
        // callback receives is not checked.
        promise.Resolve(!timer.IsExpire());
    }

    #region For Show Edit Test

    public void UploadImageFromGallery()
    {
        // The picked path arrives in SetImageUrl.
        NativeGallery.GetImageFromGallery(SetImageUrl, "Select upload image", "image/*", 512);
    }

    /// <summary>
    /// The device prefix is added only for display; the bare path is what is kept for upload.
    /// A cancelled pick gives no path and keeps the photo picked before.
    /// </summary>
    private void SetImageUrl(string path)
    {
        if (string.IsNullOrEmpty(path))
            return;
        _imgPath = path.SafeNull();
        Debug.Log("Edit profile image with image path = ["+path+"] , translate to -> ["+_imgPath+"]");
        UploadImage.SetImage(FileOS.GetDevicePrefixKeyword() + _imgPath);
    }
    
    [Button("Generate Test User")]
    public void PushUser()
    {
        // Called from the inspector button; pushes the fixed test user from GetTestUser.
        DatabaseHandler.Instance.PushUserData(GetTestUser(), false,
            (status, message,user) =>
            {
                Debug.Log($"Create user [{user.UID}] is {status} with message [{message}]");
            });
    }

    private User GetTestUser()
    {
        return new User()
        {
            UID = "TEST_USER_001",
            DisplayName = "TEST_DISPLAY_NAME",
            Name = "TEST_NAME",
            SurName = "TEST_SURNAME",
            Call = "+66987654321",
            Email = "TEST_MAIL@MAIL.com"
        };
    }

    [Button("Auto fill")]
    public void AutoFillTest()
    {
        // Fills the inputs only; nothing is sent until Submit.
        FillInputWithUserData(GetTestUser());
    }

    #endregion
}
