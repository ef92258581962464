/*
 * A full-screen image viewer that stays across scene loads and listens to the touch library's
 * pinch and double-tap events. The Open overloads take an image from a url, a Texture or an
 * ITexture that becomes ready later. Each one shows the content, resets the scale to 1 and refits
 * through _autoFit. Pinching scales the image and never goes below 1. A double tap toggles between
 * the fitted size and an expanded size derived from the fit ratio.
 */
using HedgehogTeam.EasyTouch;
using SWork.Unity.Extension;
using UnityEngine;

public class ImageViewerDisplayer : UniqueMonoBehaviour<ImageViewerDisplayer>
{
    [SerializeField]
    private RectTransform _content;

    public float ZoomSpeed = 1f;

    [SerializeField]
    private Animator LoadingAnimation;

    [SerializeField]
    private string LoadingAnimationName;

    [SerializeField] private RawImageLoader _image;

    [SerializeField]
    private AutoFitInParent _autoFit;

    protected override void OnInitialize()
    {
        base.OnInitialize();
        DontDestroyOnLoad(gameObject);

        // These are static events, so OnDestroy has to remove the same handlers or the library
        // would keep calling a destroyed viewer.
        EasyTouch.On_Pinch += ZoomGesture;
        EasyTouch.On_DoubleTap += OnDoubleTap;
    }

    private void OnDoubleTap(Gesture gesture)
    {
        Vector3 scale = _image.transform.localScale;
        // Any scale above 1 counts as zoomed in, so a double tap then goes back to the fitted size.
        if (scale.x > 1f || scale.y > 1f)
        {
            ResetImageSize();
        }
        else
        {
            ExpandImageSize();
        }
    }

    private void ResetImageSize()
    {
        _autoFit.Fit();
        _image.transform.localScale = Vector3.one;
    }

    private void ExpandImageSize()
    {
        // The scale is divided by the smaller ratio component; for a ratio of (0.5, 0.8) a scale
        // of 1 becomes 2.
        var ratio = _autoFit.CalculateRatio();
        if (ratio.x < ratio.y)
        {
            _image.transform.localScale = _image.transform.localScale / ratio.x;
        }
        else
        {
            _image.transform.localScale = _image.transform.localScale / ratio.y;
        }

        Debug.Log("Expand");
    }

    private void ZoomGesture(Gesture gesture)
    {
        Zoom(gesture.deltaPinch);
    }

    private void OnDestroy()
    {
        EasyTouch.On_Pinch -= ZoomGesture;
        EasyTouch.On_DoubleTap -= OnDoubleTap;
    }

    private void Open()
    {
        _content.ActiveGameObject();
        _image.transform.localScale = Vector3.one;
        _autoFit.Fit();
    }

    public void Open(ITexture texture)
    {
        Open();
        // The old image is cleared first so it is not shown while the new texture loads.
        _image.SetImage(null);
        StartCoroutine(LoadingImage(texture));
    }

    private System.Collections.IEnumerator LoadingImage(ITexture image)
    {
        LoadingAnimation.ActiveGameObject();
        LoadingAnimation.Play(LoadingAnimationName);
        // Polls once per frame, with the loading animation shown, until the texture is ready.
        while (!image.IsReady())
        {
            yield return null;
        }

        LoadingAnimation.DeactiveGameObject();
        _image.SetImage(image.GetTexture());
        _autoFit.Fit();
    }

    public void Open(string url)
    {
        // If the loader is inactive at this moment it only records the url, and its OnEnable
        // starts the load once it is enabled.
        _image.SetImage(url);
        Open();
    }

    public void Open(Texture texture)
    {
        _image.SetImage(texture);
        Open();
    }

    public void Close()
    {
        _content.DeactiveGameObject();
    }

    private void Zoom(float multiple)
    {
        // The step scales with frame time, pinch delta and ZoomSpeed: with deltaTime 0.02,
        // deltaPinch 50 and ZoomSpeed 1 the step is 1, so scale 1 becomes 2.
        Vector3 move = Vector3.one * Time.deltaTime * multiple * ZoomSpeed;
        
        Vector3 scale = _image.transform.localScale;
        // Each axis is clamped to at least 1, so pinching in stops at the fitted size.
        Vector3 result = new Vector3(Mathf.Max(1, scale.x + move.x), Mathf.Max(1, scale.y + move.y),
            Mathf.Max(1, scale.z + move.z));
        _image.transform.localScale = result;
    }
}
