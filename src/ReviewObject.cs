/*
 * Shows one review row with an avatar, author name, elapsed post time, stars, text, footer text
 * and optional image previews. Its setters fill each part; the Set overloads combine them with URL
 * or texture previews. SetOnClickAction replaces the row's button action, which lets a pooled row
 * be reused for another review. SetAlpha fades the row, and in the editor the serialized Alpha is
 * applied through OnValidate.
 */
using DG.Tweening;
using SWork.Unity.Extension;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ReviewObject : MonoBehaviour
{

    public RawImageLoader ProfileImage;

    public Text Username;
    public Text PostTime;
    public StarRateBar ReviewRate;

    public Text Description;
    public Text CommentCount;

    // Optional 
    public ImagePreviewDisplayer ImagePreviews;

    private Button _button;
    private RectTransform _rect;

    /// <summary>
    /// Looked up with GetComponent on first use and cached; without a Button it stays null and is
    /// looked up again on each read.
    /// </summary>
    public Button Button { 
        get
        {
            if (_button == null)
                _button = GetComponent<Button>();

            return _button;
        }
        
        }
    public RectTransform Rect
    {
        get
        {
            if (_rect == null)
                _rect = GetComponent<RectTransform>();

            return _rect;
        }
    }

    [Range(0, 1), SerializeField]
    float Alpha;
    public void SetAuthor(string profileImageUrl, string authorName)
    {
        // The URL overload needs ProfileImage assigned; the Texture overload below skips it when
        // it is missing.
        ProfileImage.SetImage(profileImageUrl, false);
        Username.Set(authorName.SafeNull());
    }
    public void SetAuthor(Texture profileImage, string authorName)
    {
        if(ProfileImage != null)
            ProfileImage.SetImage(profileImage);

        Username.Set(authorName.SafeNull());
    }

    public void SetPostTime(DateTime postTime)
    {
        if(PostTime != null)
            PostTime.Set(Define.GetPassTimeText(postTime));
    }

    public void SetRating(int rating)
    {
        if (ReviewRate != null)
        {
            ReviewRate.SetCurrentValue(rating);
            // The maximum is always 5 stars.
            ReviewRate.SetMaxValue(5);
        }
    }

    public void SetContent(string content)
    {
        // The text object is hidden when the content is empty.
        Description.Set(content).HideIfNoText();
    }

    public void SetFooterText(string text)
    {
        CommentCount.Set(text).HideIfNoText();
    }

    public void SetPreviewImages(ITexture[] previewImages)
    {
        if (ImagePreviews != null)
        {
            ImagePreviews.Display(previewImages);
        }
    }

    private void SetReviewInformation(Texture profileImage, string authorName, DateTime postTime, int rating, string contentText, string commentCountText)
    {
        SetAuthor(profileImage, authorName);
        SetPostTime(postTime);
        SetRating(rating);
        SetContent(contentText);
        SetFooterText(commentCountText);
    }
    public void Set(Texture profileImage, string authorName, DateTime postTime, int rating, string contentText, string commentCountText)
    {
        // Forwards an empty URL array, so the previews show no images.
        Set(profileImage, authorName, postTime, rating, contentText, commentCountText, new string[0]);
    }
    public void Set(Texture profileImage, string authorName, DateTime postTime, int rating, string contentText, string commentCountText, string[] imgurls)
    {
        SetReviewInformation(profileImage, authorName, postTime, rating, contentText, commentCountText);
        if (ImagePreviews != null)
        {
            ImagePreviews.Display(imgurls);
        }

    }

    public void Set(Texture profileImage, string authorName, DateTime postTime, int rating, string contentText, string commentCountText, ITexture[] imgTextures)
    {
        SetReviewInformation(profileImage, authorName, postTime, rating, contentText, commentCountText);
        SetPreviewImages(imgTextures);
    }

    // after call this method the object is ready to show
    public void SetOnClickAction(Action Onclick)
    {
        if (Button != null)
        {
            // Clearing first keeps a reused row from also firing the previous review's action.
            Button.onClick.RemoveAllListeners();
            Button.onClick.AddListener(() =>
            {
                Onclick?.Invoke();
            });
        }
    }
    public void SetAlpha(float alpha)
    {
        // A CanvasGroup fades the whole row, children included; without one, only this object's
        // own CanvasRenderer is faded.
        var canvasGroup = GetComponent<CanvasGroup>();

        if(canvasGroup != null)
        {
            canvasGroup.alpha = alpha;
        }else
        {
            var canvasRenderer = GetComponent<CanvasRenderer>();
            if(canvasRenderer != null)
            {
                canvasRenderer.SetAlpha(alpha);
            }
        }
    }

    private void OnValidate()
    {
        SetAlpha(Alpha);
    }

}
