using UnityEngine;

/// <summary>
/// A 360° item: the frames around the object, in order, turned by dragging.
/// </summary>
public class SpriteData : XRData
{
    public Texture[] Textures;
}
