using UnityEngine;

/// <summary>
/// Remembers the object's local pose at start so ResetTransform can restore it.
/// </summary>
public class OriginalTransform : MonoBehaviour
{
    private Vector3 _position;
    private Quaternion _rotation;
    private Vector3 _scale;

    private void Awake()
    {
        _position = transform.localPosition;
        _rotation = transform.localRotation;
        _scale = transform.localScale;
    }

    public void ResetTransform()
    {
        transform.localPosition = _position;
        transform.localRotation = _rotation;
        transform.localScale = _scale;
    }
}
