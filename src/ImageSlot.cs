/*
 * Wraps a RawImageLoader and keeps the last ITexture given, so Reload can reapply it once the
 * loader's image is null.
 */
using UnityEngine;
using SWork.UnityUtility;

[RequireComponent(typeof(AutoReloadComponent))]
public class ImageSlot : MonoBehaviour, IReload
{
    [SerializeField]
    private RawImageLoader _target;
    private string _url;
    private ITexture _texture;

    public void Reload()
    {
        // Nothing happens while an image is present; the URL and Texture overloads leave _texture
        // null, so only ITexture slots are restored.
        if (!_target.IsNullImage())
            return;

        if (_texture != null)
        {
            SetImage(_texture);
        }
    }

    public void SetImage(ITexture texture)
    {
        ResetData();
        _texture = texture;
        _target.SetImage(texture.GetTexture());
    }

    public void SetImage(string url)
    {
        ResetData();
        _url = url;
        _target.SetImage(url, false);
    }

    public void SetImage(Texture texture)
    {
        ResetData();
        _target.SetImage(texture);
    }

    private void ResetData()
    {
        //Clear Data
        _url = string.Empty;
        _texture = null;
    }

}
