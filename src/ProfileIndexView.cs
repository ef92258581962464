/*
 * Shows the current user's avatar and display name each time it opens, asking for an empty URL
 * when nobody is signed in.
 */
using UnityEngine;
using UnityEngine.UI;
using SWork.Unity.Extension;

public class ProfileIndexView : CanvasUI
{
    public Texture DefualtProfileImage;
    public RawImageLoader ProfileImage;
    public Text UserName;

    protected override void OnOpen()
    {
        Debug.Log("avatar -> "+(User.Instance?.AvatarUrl??"NO URL"));
        ProfileImage.SetImage(User.Instance?.AvatarUrl ?? string.Empty);
        UserName.Set(User.Instance?.DisplayName);
        base.OnOpen();
    }
}
