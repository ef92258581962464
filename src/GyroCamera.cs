using UnityEngine;

/// <summary>
/// Turns the camera with the device's gyroscope (the GPS mode).
/// </summary>
public class GyroCamera : MonoBehaviour
{
    private void OnEnable()
    {
        Input.gyro.enabled = true;
    }

    /// <summary>
    /// The gyroscope's right-handed attitude is turned into Unity's left-handed space, with the
    /// device lying flat looking down.
    /// </summary>
    private void Update()
    {
        var attitude = Input.gyro.attitude;
        transform.localRotation = Quaternion.Euler(90, 0, 0) * new Quaternion(attitude.x, attitude.y, -attitude.z, -attitude.w);
    }
}
