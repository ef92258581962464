using UnityEngine;

/// <summary>
/// The 3D model of an XR bundle item. Require names the decorator (water or ground) shown with it.
/// </summary>
public class ModelObject : MonoBehaviour
{
    public enum RequireExtra
    {
        None,
        Water,
        Ground
    }

    public RequireExtra Require;

    /// <summary>
    /// Places the model where its site was detected: the detected range in metres along the detected
    /// angle in radians, on the same axes as the location tags. Its height stays.
    /// </summary>
    public void AppearByGeodistance(IXRGeology geology)
    {
        var range = geology.GetDetectedRange();
        var angle = geology.GetDetectedAngle();
        transform.position = new Vector3(Mathf.Cos(angle) * range, transform.position.y, Mathf.Sin(angle) * range);
    }

    /// <summary>
    /// Plays the model's animations again from the start (state 0 replays the current state).
    /// </summary>
    public void Replay()
    {
        foreach (var animator in GetComponentsInChildren<Animator>())
        {
            animator.Play(0, -1, 0f);
        }
    }
}
