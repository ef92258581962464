using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps this picture as large as fits in its parent with its own aspect (its texture's, else its
/// current size's).
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class AutoFitInParent : MonoBehaviour
{
    RectTransform Rect => (RectTransform)transform;
    RectTransform Parent => transform.parent as RectTransform;

    void LateUpdate()
    {
        Fit();
    }

    public void Fit()
    {
        Vector2 size = GetContentSize();
        if (Parent == null || size.x <= 0 || size.y <= 0)
            return;

        Rect parent = Parent.rect;
        float scale = Mathf.Min(parent.width / size.x, parent.height / size.y);
        Rect.sizeDelta = size * scale;
    }

    /// <summary>
    /// This picture's size over its parent's, per axis; after Fit one axis is 1 and the other at
    /// most 1.
    /// </summary>
    public Vector2 CalculateRatio()
    {
        Vector2 size = Rect.rect.size;
        Vector2 parent = Parent.rect.size;
        return new Vector2(size.x / parent.x, size.y / parent.y);
    }

    Vector2 GetContentSize()
    {
        Texture texture = GetComponent<RawImage>()?.texture;
        return texture != null ? new Vector2(texture.width, texture.height) : Rect.rect.size;
    }
}
