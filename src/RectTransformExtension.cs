using UnityEngine;

public static class RectTransformExtension
{
    /// <summary>
    /// The component's transform as a RectTransform (null on a plain Transform).
    /// </summary>
    public static RectTransform rectTransform(this Component component)
    {
        return component.transform as RectTransform;
    }
}
