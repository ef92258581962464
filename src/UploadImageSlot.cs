/*
 * Image picker slot with two visual states: with no path it shows only the add button, and with a
 * path it hides the add button and shows the image and delete buttons plus the preview. The add
 * button opens the device gallery and the delete button offers a one-item popup menu; both paths
 * end in SetImagePath, which stores the path, loads the preview and picks the state.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using RSG;
using SWork.Unity.Extension;

public class UploadImageSlot : MonoBehaviour
{
    [Header("Button")]
    public Button AddButton;
    public Button ImageButton;
    public Button DeleteButton;

    [Header("Preview")]
    public RawImageLoader TargetImage;

    [ShowInInspector]
    public string ImagePath { get; private set; }

    private void Awake()
    {
        if (AddButton != null)
        {
            AddButton.onClick.AddListener(() =>
            {
                AddImageFromGallery();
            });
        }
        if (DeleteButton != null)
        {
            DeleteButton.onClick.AddListener(() =>
            {
                var menus = new System.Collections.Generic.List<PopupMenuDisplayer.Menu>();
                menus.Add(new PopupMenuDisplayer.Menu()
                {
                    Text = "Delete picture",
                    OnClick = () => { SetImagePath(string.Empty); }
                });
                PopupMenuDisplayer.OpenMenu(menus);
            });
        }
    }
    public string GetImagePath()
    {
        return ImagePath;
    }

    public bool IsEmptyImagePath()
    {
        // Both null and "" count as empty.
        return ImagePath == null || ImagePath.Equals(string.Empty);
    }
    public void AddImageFromGallery()
    {
        Debug.Log("Open native gallery");
        NativeGallery.GetImageFromGallery((path) =>
        {
            SetImagePath(path);
        }, "Select upload image", "image/*", -1);
    }
    public void SetImagePath(string path)
    {
        // The stored path goes through SafeNull, while the preview loads from the raw path with
        // the device prefix added.
        ImagePath = path.SafeNull();

        TargetImage.SetImage(FileOS.GetDevicePrefixKeyword() + path, false);

        Debug.Log("add image from path -> " + ImagePath);

        // Example: SetImagePath("") from the delete menu reaches DisplayAddState, which hides the
        // image and delete buttons.
        if (IsEmptyImagePath())
        {
            DisplayAddState();
        }
        else
        {
            DisplayDeleteState();
        }
    }

    private void DisplayDeleteState()
    {
        HideAdderButton();

        if (ImageButton != null)
        {
            ImageButton.ActiveGameObject();
        }
        if (DeleteButton != null)
        {
            DeleteButton.ActiveGameObject();
        }

        ShowPreviewImage();

        Debug.Log("Play Loading Animation");
    }
    private void DisplayAddState()
    {
        // Only the buttons change here; the preview object is not hidden.
        ShowAdderButton();

        if (ImageButton != null)
            ImageButton.DeactiveGameObject();

        if (DeleteButton != null)
            DeleteButton.DeactiveGameObject();
    }

    #region Manager UI Element

    private void ShowAdderButton()
    {
        if (AddButton == null)
            return;

        AddButton.ActiveGameObject();
    }

    private void HideAdderButton()
    {
        if (AddButton == null)
            return;

        AddButton.DeactiveGameObject();
    }

    private void ShowPreviewImage()
    {
        TargetImage.ActiveGameObject();
    }

    #endregion

    public void Cleanup()
    {
        // Unlike SetImagePath, this gives the preview the empty path without the device prefix.
        ImagePath = string.Empty;
        TargetImage.SetImage(ImagePath, false);
        DisplayAddState();
    }
}
