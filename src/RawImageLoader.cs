/*
 * Shows a texture on a RawImage, either one passed in directly or one loaded by url. While the
 * url's texture is not yet available it shows DefaultImage and a loading animation. _url holds the
 * requested image and _textureUrl the one last applied. A load that is cut off by deactivation, or
 * that was requested while inactive, leaves these two values different, and OnEnable restarts the
 * load in that case.
 */
using SWork.Unity.Extension;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

[RequireComponent(typeof(RawImage))]
public class RawImageLoader : MonoBehaviour
{
    [Header("Setting")]
    [Tooltip("Show default image if get texture is null")]
    public Texture DefaultImage;
    [SerializeField]
    private bool _setNativeSize;

    [Header("Component")]
    public Animator LoadingObject;

    public float RefreshRate = 0.5f;

    public string AnimationStateName = "Spin";
    
    [ShowInInspector]
    private string _textureUrl = string.Empty;

    [ShowInInspector]
    private string _url = string.Empty;

    public RawImage Image
    {
        get
        {
            // Looked up on every access; RequireComponent makes sure the RawImage is there.
            return GetComponent<RawImage>();
        }
    }

    public bool IsNullImage()
    {
        // The image counts as empty when it has no texture or is showing the default one.
        return Image.texture == null || Image.texture == DefaultImage;
    }

    public void SetImage(string url, bool forceDownload = false)
    {
        _url = url.SafeNull();

        // When inactive, only _url is stored, because a coroutine cannot start on an inactive
        // object; OnEnable picks it up later.
        if (gameObject.activeInHierarchy)
        {
            if (!_url.Equals(_textureUrl) || forceDownload)
            {
                // A newer url replaces any load still running.
                StopAllCoroutines();
                this.StartCoroutine(LoadImageFromURL(url));
            }
        }
    }

    public void SetImage(Texture texture)
    {
        if (texture == null)
        {
            Image.texture = DefaultImage;
        }
        else
        {
            Image.texture = texture;
        }

        // A null texture still makes both fields equal through the marker value, so OnEnable will
        // not start a load.
        _textureUrl = _url = texture != null ? texture.name.SafeNull() : "_NULL";

        if (_setNativeSize)
        {
            Image.SetNativeSize();
        }
        
        StopLoadingAnimation();
    }

    private void PlayLoadingAnimation()
    {
        LoadingObject.ActiveGameObject();
        if (LoadingObject != null)
        {
            LoadingObject.Play(AnimationStateName);
        }
    }

    private void StopLoadingAnimation()
    {
        LoadingObject.DeactiveGameObject();
    }

    private System.Collections.IEnumerator LoadImageFromURL(string url)
    {
        url = url.SafeNull();
        Image.texture = DefaultImage;
        Texture texture = null;

        if (!url.Equals(string.Empty))
        {
            PlayLoadingAnimation();
            // The wait follows every lookup, so even a texture that is already cached appears only
            // after RefreshRate seconds; with 0.5 the image shows after at least half a second.
            do
            {
                texture = CacheImage.GetCacheTexture(url);
                yield return new WaitForSeconds(RefreshRate);
            }
            while (texture == null);
        }
        else
        {
            // An empty url skips the lookup and shows the default image.
            texture = DefaultImage;
        }

        SetImage(texture);
        // Set after SetImage, because SetImage stores the texture name into both urls.
        _textureUrl = _url = url;
        
        StopLoadingAnimation();
    }

    private void OnEnable()
    {
        // Values that differ mean a load is still pending, so it is restarted for the requested
        // url.
        if (!_textureUrl.Equals(_url))
        {
            this.StartCoroutine(LoadImageFromURL(_url));
        }
        else
        {
           StopLoadingAnimation();
        }
    }
}
