/*
 * Detail panel for one user review: Open stores the location and review, fills the header and
 * body, fetches the review's comments and opens the panel. Comments are filtered so that only the
 * review's owner sees banned ones. Tapping a comment offers delete, ban or unban depending on
 * ownership, and each of these actions, like each successful submission, refetches the list.
 * LateUpdate keeps the reply field and send button in step with login state and typed text, except
 * while a submission is pending.
 */
using UnityEngine;
using UnityEngine.UI;
using RSG;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SWork.Unity.Extension;
using Core.System;

public class UserReviewDisplayer : CanvasUI
{
    /// <summary>
    /// Assigned in OnInitialize, so it refers to the last instance initialized.
    /// </summary>
    public static UserReviewDisplayer Instance { get; private set; }

    protected override void OnInitialize()
    {
        base.OnInitialize();

        Instance = this;
    }

    [Header("Header")]
    public RawImageLoader ProfileImage;
    public Text Author;
    public Text PostTime;
    public StarRateBar Rating;

    [Header("Content")]
    public Text ReviewContent;
    public SlideView ImageGallery;

    [Header("Comment")]
    public bool DisableWhenLogout;
    public ReviewDisplayer CommentDisplayer;
    public InputField ReplyMessage;
    public Button SendReplyButton;

    ILocation _location;
    IReviews _userReview;
    bool _isSubmitting;

    protected override void OnOpen()
    {
        base.OnOpen();

        ImageGallery.Open();

        CommentDisplayer.Open();

        ReplyMessage.text = string.Empty;
       
        this.ActiveGameObject();
    }

    public void DisableComment()
    {
        ReplyMessage.text = string.Empty;
        ReplyMessage.interactable = false;
    }
    public void EnableComment()
    {
        ReplyMessage.interactable = true;
    }

    /// <summary>
    /// Both controls are locked for the round trip so the same text cannot be sent twice; they
    /// unlock once the push settles, cleared after a successful one.
    /// </summary>
    public void SubmitComment()
    {
        SendReplyButton.interactable = false;
        ReplyMessage.interactable = false;
        // While this flag is set, LateUpdate stands aside; Finally clears it on success and on
        // failure, and after a rejection LateUpdate re-enables the field with its text kept.
        _isSubmitting = true;

        var locationID = _location.GetIdentify();
        var reviewID = _userReview.GetIdentify();
        // UserID falls back to an empty string when no user instance exists, and TimeStamp is
        // local time.
        var submitComment = new Comment()
        {
            UserID = User.Instance?.UID ?? string.Empty,
            TimeStamp = System.DateTime.Now,
            Text = ReplyMessage.text.SafeNull()
        };

        // On rejection neither Then runs: the text stays for another try.
        SubmitComment(locationID, reviewID, submitComment)
            .Then((comment) =>
            {
                // The refetch starts here but is not awaited, so the next Then runs without
                // waiting for the new list.
                FetchAndDisplayUserComment(_location, _userReview);
            })
            .Then(() =>
            {
                ReactiveInputField();
            })
            .Finally(() => _isSubmitting = false);
    }

    /// <summary>
    /// Called only after a successful push, so the sent text is cleared.
    /// </summary>
    private void ReactiveInputField()
    {
        ReplyMessage.text = string.Empty;
        ReplyMessage.interactable = true;
        SendReplyButton.interactable = true;
    }

    IPromise<Comment> SubmitComment(string locationID, string reviewID, Comment comment)
    {
        var p = new Promise<Comment>();

        // Turns the callback into a promise; the callback's first argument is ignored, and success
        // resolves with the same Comment that was pushed.
        DatabaseHandler.Instance.PushComment(locationID, reviewID, comment, (locations, result) =>
        {
            if (result)
            {
                p.Resolve(comment);
            }
            else
            {
                p.Reject(new System.Exception("Submit comment fail ... "));
            }
        });

        return p;
    }

    /// <summary>
    /// Runs every frame, so it overrides any interactable state set elsewhere, except the lock
    /// taken in SubmitComment.
    /// </summary>
    void LateUpdate()
    {
        if (_isSubmitting)
            return;
        // Example: with DisableWhenLogout set and no user logged in, the text is cleared every
        // frame, so the send button below stays disabled. With a user logged in and "hi" typed,
        // both controls are enabled.
        if (DisableWhenLogout && User.IsUserLogin() == false)
        {
            DisableComment();
        }
        else
        {
            EnableComment();
        }

        SendReplyButton.interactable = !ReplyMessage.text.Equals(string.Empty);
    }

    public void Open(ILocation location, IReviews userReview)
    {
        // Stored for SubmitComment, which reads their identifiers.
        _location = location;
        _userReview = userReview;
        SetBaseUserReview(userReview);
        FetchAndDisplayUserComment(location, userReview);
        Open();
    }

    private void SetBaseUserReview(IReviews userReview)
    {
        // These placeholders stay until the author's user data resolves.
        Author.Set("...");
        ProfileImage.SetImage(null);

        UserSystem.GetUserData(userReview.GetAuthor())
            .Then((user)=>
                DisplayAuthor(user));

        PostTime.Set(Define.GetPassTimeText(userReview.GetCreatedDate()));
        Rating.SetCurrentValue(userReview.GetRating().GetTier());
        Rating.SetMaxValue(5);
        ReviewContent.Set(userReview.GetContent());
        ImageGallery.Set(CreateSlider(userReview.GetGalleryImages()));
    }

    /// <summary>
    /// Adapts each review texture to the ISlider interface the gallery takes.
    /// </summary>
    class TextureWarpper : ISlider
    {
        public ITexture Texture;
        public ITexture GetImage()
        {
            return Texture;
        }
    }
    ISlider[] CreateSlider(ITexture[] texture)
    {
        // One wrapper per texture, in the same order; an empty array gives an empty gallery.
        var result = new TextureWarpper[texture.Length];
        for (int i = 0; i < texture.Length; ++i)
        {
            result[i] = new TextureWarpper()
            {
                Texture = texture[i]
            };
        }

        return result;
    }
    void DisplayAuthor(User user)
    {
        Author.Set(user.DisplayName);
        ProfileImage.SetImage(user.AvatarUrl, false);
    }

    private void FetchAndDisplayUserComment(ILocation location, IReviews baseUserReview)
    {
        // The comment list is replaced from the callback, and each entry is wired to open its
        // menu.
        ReviewSystem.Instance.GetCommentFromUserReview(location, baseUserReview, (result) =>
        {
            CommentDisplayer.Open(FilterDefualtDisplayComment(baseUserReview, result).ToArray(), (comment) =>
            {
                DisplayCommentMenu(location, baseUserReview, comment);
            });
        });
    }

    private IEnumerable<IReviews> FilterDefualtDisplayComment(IReviews baseReview, List<IReviews> comments)
    {
        // The review's owner sees every comment, banned ones included, while others see only
        // unbanned ones; each comment must implement IDisabler or the cast throws.
        if (UserExtension.IsOwnByLoginUser(baseReview))
        {
            return comments;
        }

        return comments
            .Where(comment => DisablerExtension.IsBaned((IDisabler)comment) == false);
    }

    private void DisplayCommentMenu(ILocation location, IReviews baseReview, IReviews comment)
    {
        var menus = new List<PopupMenuDisplayer.Menu>();
        // The two branches exclude each other: the author of a comment gets Delete, the owner of
        // the base review gets Ban or Unban on other people's comments, and anyone else gets no
        // entries, so no popup opens.
        if (UserExtension.IsOwnByLoginUser(comment))
        {
            menus.Add(new PopupMenuDisplayer.Menu()
            {
                Text = "Delete",
                OnClick = () => { DeleteComment(location, baseReview, comment); }
            });
        }
        if (UserExtension.IsOwnByLoginUser(comment) == false)
        {
            if (UserExtension.IsOwnByLoginUser(baseReview))
            {
                if (DisablerExtension.IsBaned((IDisabler)comment))
                {
                    menus.Add(new PopupMenuDisplayer.Menu()
                    {
                        Text = "Unban",
                        OnClick = () => { BanComment(location, baseReview, comment, false); }
                    });
                }
                else
                {
                    menus.Add(new PopupMenuDisplayer.Menu()
                    {
                        Text = "Ban",
                        OnClick = () => { BanComment(location, baseReview, comment, true); }
                    });
                }
            }
        }

        if (menus.Count > 0)
        {
            PopupMenuDisplayer.OpenMenu(menus);
        }

        Debug.Log("Display menu (" + menus.Count + ") of comment -> " + comment.GetContent());
    }

    private void BanComment(ILocation location, IReviews baseReview,
        IReviews comment, bool isBan)
    {
        // Sends a Comment rebuilt from the review's fields; isBan false unbans. The list is
        // refetched whatever the outcome.
        DatabaseHandler.Instance.BanComment(location.GetIdentify(), baseReview.GetIdentify(),
            new Comment()
            {
                UID = comment.GetIdentify(),
                Text = comment.GetContent(),
                TimeStamp = comment.GetCreatedDate(),
                UserID = comment.GetAuthor()
            }, isBan, (banResult) =>
            {
                FetchAndDisplayUserComment(location, baseReview);
            });
    }

    private void DeleteComment(ILocation location, IReviews baseReview, IReviews comment)
    {
        DatabaseHandler.Instance.DeleteComment(location.GetIdentify(), baseReview.GetIdentify()
            , comment.GetIdentify(), (result) =>
            {
                // Refetches regardless of the result.
                FetchAndDisplayUserComment(location, baseReview);
            });
    }
}
