/*
 * Renders a device webcam into a RawImage. Awake creates a default WebCamTexture and binds it.
 * Play and Stop toggle both the game object and capture. SwitchCamera(bool) picks the first device
 * with the requested facing, while SwitchCamera() moves to the next device. Every new texture goes
 * through SetCameraToTexture, which starts it, assigns it and corrects its rotation and flip.
 */
using System;
using SWork.Extension;
using SWork.Unity.Extension;
using UnityEngine;
using UnityEngine.UI;


public class WebcamRenderTexture : MonoBehaviour
{
    [SerializeField] private RawImage _renderTarget;

    /// <summary>
    /// Changes only when SwitchCamera(bool) finds a matching device.
    /// </summary>
    public bool IsFrontFace { get; private set; } = false;

    private WebCamTexture _cameraTexture;

    private void Awake()
    {
        if (_cameraTexture == null)
        {
            _cameraTexture = new WebCamTexture();
        }

        SetCameraToTexture();
    }

    public void Play()
    {
        gameObject.Active();
        PlayVideoCamera();
    }

    public void Stop()
    {
        StopVideoCamera();
        gameObject.Deactive();
    }

    void PlayVideoCamera()
    {
        // A null texture gives null, which is not false, so nothing is played; Stop uses the same
        // pattern.
        if (_cameraTexture.ObjectOrNull()?.isPlaying == false)
        {
            _cameraTexture.Play();
        }
    }

    void StopVideoCamera()
    {
        if (_cameraTexture.ObjectOrNull()?.isPlaying == true)
        {
            _cameraTexture.Stop();
        }
    }

    public void SwitchCamera(bool isFrontFace)
    {
        WebCamDevice device = FindCamera(isFrontFace);

        // FindCamera's default device has a null name, so the test is null rather than false and
        // nothing changes.
        if (device.name?.Equals(string.Empty) == false)
        {
            this.IsFrontFace = isFrontFace;
            StopVideoCamera();
            _cameraTexture = new WebCamTexture(device.name);
            SetCameraToTexture();
        }
    }

    private WebCamDevice FindCamera(bool isFrontFace)
    {
        var devices = WebCamTexture.devices;
        foreach (var device in devices)
        {
            Debug.Log("Found devices => " + device.name + ",front face = " + device.isFrontFacing.ToString());

            if (device.isFrontFacing == isFrontFace)
            {
                return device;
            }
        }

        return new WebCamDevice();
    }


    /// <summary>
    /// Moves to the next device after the current one. The old texture is stopped before it is
    /// replaced.
    /// </summary>
    public void SwitchCamera()
    {
        var devices = WebCamTexture.devices;
        var currentDevice = _cameraTexture.deviceName;

        var next = devices.GetNext(device => device.name.Equals(currentDevice));

        StopVideoCamera();
        _cameraTexture = new WebCamTexture(next.name);

        SetCameraToTexture();
    }

    void SetCameraToTexture()
    {
        // Playback starts before videoRotationAngle is read.
        _cameraTexture.Play();
        _renderTarget.texture = _cameraTexture;
        _renderTarget.SetNativeSize();

        Debug.Log("Video Rotate -> " + _cameraTexture.videoRotationAngle);
        var rec = transform.parent.GetRectTransform();
        // Rotates the parent by the negated angle; a reported 90 gives -90 about z.
        rec.localRotation = Quaternion.Euler(0, 0, -_cameraTexture.videoRotationAngle);
        // A y scale of -1 flips the image vertically.
        _renderTarget.rectTransform.localScale = new Vector3(1, -1, 1);
        Debug.Log("Setup camera device -> " + _cameraTexture.deviceName);
    }
}
