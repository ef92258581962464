using HedgehogTeam.EasyTouch;
using UnityEngine;

/// <summary>
/// Turns the camera by dragging a finger (the marker mode): sideways turns it around, up and down
/// tilts it.
/// </summary>
public class CameraWithTouchModule : MonoBehaviour
{
    public float Speed = 0.2f;

    private Quaternion _startRotation;
    private float _yaw;
    private float _pitch;

    private void Awake()
    {
        _startRotation = transform.localRotation;
    }

    private void OnEnable()
    {
        EasyTouch.On_TouchDown += Turn;
    }

    private void OnDisable()
    {
        EasyTouch.On_TouchDown -= Turn;
    }

    private void Turn(Gesture gesture)
    {
        _yaw += gesture.deltaPosition.x * Speed;
        _pitch = Mathf.Clamp(_pitch - gesture.deltaPosition.y * Speed, -80, 80);
        transform.localRotation = _startRotation * Quaternion.Euler(_pitch, _yaw, 0);
    }

    /// <summary>
    /// Puts the camera back to the rotation it started with.
    /// </summary>
    public void Restart()
    {
        _yaw = 0;
        _pitch = 0;
        transform.localRotation = _startRotation;
    }
}
