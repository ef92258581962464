/*
 * Shows a panel for writing a review with text, a star rating and optional images.
 * Open(SubmitEvent) stores the submit callback, and OnOpen clears the inputs. Post locks the
 * controls, animates a 30-second progress bar and passes the text, star count and image paths to
 * the callback. A true result closes the panel and notifies success; a false result or a rejection
 * leaves it open with the failure notice. Closing drops the callback and resets the animator to
 * its default state.
 */
using Core.System;
using DG.Tweening;
using Facebook.Unity;
using Newtonsoft.Json;
using RSG;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static FlowCanvas.Nodes.Node;

public class PosterDisplayer : CanvasUI
{
    /// <summary>
    /// The returned promise resolves true when the review was stored.
    /// </summary>
    public delegate IPromise<bool> SubmitEvent(string text, int rating, string[] imgUrls);

    [Header("Component")]
    public InputField InputText;
    public StarRateBar StarRateBar;
    public Progressbar PushingProgress;
    public Button SubmitButton;
    public Button CancelButton;
    public UploadImageDisplayer UploadImagePanel;

    [Header("Animation")]
    public Animator ControlAnimator;
    public string ShowImagePreviewKey = "ShowPreview";

    /// <summary>
    /// Set only by Open(SubmitEvent) and cleared in OnClose, so Post does nothing on a panel opened
    /// without it.
    /// </summary>
    private SubmitEvent _submitEvent;

    /// <summary>
    /// Truncated star count, e.g. 4.0 becomes 4; 0 when no bar is assigned.
    /// </summary>
    public int RateStar => (int)(StarRateBar?.CurrentStar ?? 0);
    protected override void OnInitialize()
    {
        base.OnInitialize();
    }
    protected override void OnOpen()
    {
        base.OnOpen();
        UploadImagePanel.Cleanup();

        // reset
        StarRateBar.SetCurrentValue(0);
        PushingProgress.SetCurrentValue(0);
        InputText.text = string.Empty;

        SubmitButton.interactable = true;
        CancelButton.interactable = true;
    }
    protected override void OnClose()
    {
        base.OnClose();
        _submitEvent = null;
        ControlAnimator.SetBool(ShowImagePreviewKey, false);
        // Forcing the "Default" state hides the image preview at once, so the next opening does
        // not start mid-animation.
        ControlAnimator.Play("Default");
    }

    public void Open(SubmitEvent OnSubmit)
    {
        this._submitEvent = OnSubmit;
        Open();
    }

    public void Post()
    {
        if (_submitEvent == null)
            return;

        // Locks input, submit and cancel so the same review cannot be sent twice while the promise
        // is pending.
        DisableInteract();

        // The handle is kept so that Finally can stop the animation on both success and failure.
        var loadingCoroutine = StartCoroutine(DelayWaiting());

        _submitEvent?
            .Invoke(InputText.text,RateStar, GetImageURLs())
            .Then(result =>
            {
                // A true result closes the panel; false keeps it open with input re-enabled and
                // goes on to the failure notice.
                DisplayResult(result, string.Empty);
                if (!result)
                    throw new System.Exception("Review not posted");
            })
            .Then(() =>
            {
                // Fills the bar as 1 of 1; this runs after a successful DisplayResult has already
                // closed the panel.
                PushingProgress.SetCurrentValue(1);
                PushingProgress.SetMaxValue(1);
            })

            .Then(() =>
            {
                ActiveInteract();
                NotificationSystem.Instance.PushNotification("Post review complete !");
            })
            .Catch(err =>
            {

                // Handles both the exception thrown for a false result and any rejection from the
                // callback; the panel stays open with its controls unlocked.
                DisplayResult(false, err.ToString());
                NotificationSystem.Instance.PushNotification("Fail to post review ... please try again");
            })
            .Finally(() =>
            {
                StopCoroutine(loadingCoroutine);
            });
    }
    void ActiveInteract()
    {
        InputText.interactable = true;
        SubmitButton.interactable = true;
        CancelButton.interactable = true;
    }
    void DisableInteract()
    {
        InputText.interactable = false;
        SubmitButton.interactable = false;
        CancelButton.interactable = false;
    }
    private IEnumerator DelayWaiting()
    {
        // The bar runs from 0 to 1 over 30 seconds of frame time, e.g. 15 s passed gives 0.5; it
        // stops at expiry even when no answer has come.
        UnityTimer time = new UnityTimer(30f);
        while (!time.IsExpire())
        {
            PushingProgress.SetCurrentValue(time.PassedTime / time.TargetTime);
            time.Update(Time.deltaTime);
            yield return null;
        }
    }

    void DisplayResult(bool result, string alertText)
    {
        if (result)
        {
            Debug.Log("Complete");
            // Closing runs OnClose, which also clears the submit callback.
            Close();
        }
        else
        {
            Debug.Log("Fail");
        }
        ActiveInteract();
    }

    string[] GetImageURLs()
    {
        // Only slots that hold a non-empty path are sent.
        return UploadImagePanel.ImagePaths.ToArray();
    }

    public void AddUploadImage()
    {
        UploadImagePanel.Open();
        // The animator bool shows the preview area; OnClose clears it.
        ControlAnimator.SetBool(ShowImagePreviewKey, true);
    }

    public void SetRating(int value)
    {
        // Uses the event-raising setter, unlike StarRateBar.Open.
        StarRateBar.SetCurrentValue(value);
    }
}
