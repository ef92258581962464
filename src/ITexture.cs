using UnityEngine;

/// <summary>
/// A texture that may still be loading.
/// </summary>
public interface ITexture
{
    Texture GetTexture();
    bool IsReady();
}
