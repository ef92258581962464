using UnityEngine.Video;

/// <summary>
/// A video shown on the AR screen: the clip in the bundle, or else the URL to stream.
/// </summary>
public class VideoData : XRData
{
    public VideoClip Clip;
    public string URL = string.Empty;
}
