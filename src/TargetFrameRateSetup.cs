/*
 * Applies FrameRate to Application.targetFrameRate on Awake and whenever SetFrameRate is called.
 * Fractional fps values are truncated, so 59.9 becomes 59.
 */
using UnityEngine;

public class TargetFrameRateSetup : MonoBehaviour
{
    public int FrameRate;

    public void Awake()
        => UpdateFrameRate();

    public void UpdateFrameRate()
        => Application.targetFrameRate = FrameRate;

    public void SetFrameRate(float fps)
    {
        FrameRate = (int)fps;
        UpdateFrameRate();
    }
}
