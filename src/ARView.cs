/*
 * Main AR screen. It registers itself with ARController during setup and turns button actions into
 * controller calls for real GPS, fixed-position GPS and marker scanning. It shows the controller's
 * progress on the ScanningGPS loading screen, and it hosts the location selector and the XR object
 * displayer. It also switches between Vuforia's back camera and a webcam-driven front camera, and
 * a tap on the screen requests camera focus.
 */
using System;
using System.Collections.Generic;
using Core.System;
using HedgehogTeam.EasyTouch;
using RSG;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using SWork.Unity.Extension;
using UnityEngine.SceneManagement;


using Registry.UI;
using UnityEngine;

using Vuforia;
using SWork;
using SWork.System;


using Debug = UnityEngine.Debug;

using Random = UnityEngine.Random;

using GameObject = UnityEngine.GameObject;




public class ARView : CanvasGroupUI, IView
{
    private ARController _controller;

    [OdinSerialize]
    public UIAbstraction ModeSelection;
    
    [Header("GPS")]
    [OdinSerialize]
    public LoadingScreen ScanningGPS;
    [OdinSerialize]
    public GPSLocationView SelectLocationGPS;
    
    [Header("Marker")]
    public GameObject DownloadMarkerMask;
    public string DownloadMarkerURL;

    [OdinSerialize]
    public UIAbstraction ScanningMarker;

    [Header("Display")]
    [OdinSerialize]
    public XRObjectDisplayer XRObjectDisplayer;

    [Header("Camera")]
    [SerializeField]
    private WebcamRenderTexture _frontCameraRender;

    public CameraWithTouchModule CameraTouchControl;
    public GyroCamera CameraGyroControl;
    public Transform ReferenceObject;
    public Transform ARCamera;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means a disabled view gets no taps and the
    /// handler is never added twice.
    /// </summary>
    private void OnEnable()
    {
        EasyTouch.On_SimpleTap += FocusCamera;
    }

    private void OnDisable()
    {
        EasyTouch.On_SimpleTap -= FocusCamera;
    }

    /// <summary>
    /// Each focus mode after the first is tried only when the one before it was refused, so the
    /// first mode accepted stays in effect.
    /// </summary>
    private void FocusCamera(Gesture gesture)
    {
        if (!CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO))
        {
            if (!CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO))
            {
               CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
            }
        }
    }

    /// <summary>
    /// Registration with the controller happens here, so View on the controller stays unset until
    /// setup has run; the scan mode selection opens first.
    /// </summary>
    protected override void OnSetup()
    {
        base.OnSetup();


        // Caches the static controller and hands it this view, so controller calls made before
        // setup have no view.
        _controller = ControllerBase<ARController>.Controller;
        ControllerBase<ARController>.Controller.SetView(this);
        ModeSelection.Open();
     }

    public void OpenHome()
    {
        // Loads the scene at build index 0, whereas BackToHomeScene loads the scene named "Main".
        SceneManager.LoadScene(0);
    }

    public void DownloadMarker()
    {
        Application.OpenURL(DownloadMarkerURL);
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // Loads the XRScene scene by name each time the view opens.
        SceneManager.LoadScene("XRScene");
    }

    public void BackToHomeScene()
    {
        SceneManager.LoadScene("Main");
    }

    public void BackToScanModeSelection()
    {
        // Stops marker tracking directly without going through ChangeMode, so the camera controls
        // stay as they were.
        MarkerXR.EnableTrack = false;
        ModeSelection.Open();
    }

    public void ScanLocation()
    {
        _controller.ChangeMode(ARController.Mode.GPS);

        ScanningGPS.Open();
        _controller.ScanGPS();
    }

    public void ScanFakeLocation()
    {
        _controller.ChangeMode(ARController.Mode.GPS);
        ScanningGPS.Open();
        // Runs the same flow as ScanLocation but from a fixed coordinate instead of the device
        // position.
        _controller.ScanGPS(new GeoCoordinate(19.162727355957031, 99.900192260742188));
    }

    public void UpdateScaningLocationProgress(float factor)
    {
        // Reports the factor as task 1 of 1 with no task name.
        UpdateScaningLocationProgress(factor, 1, 1, string.Empty);
    }

    public void UpdateScaningLocationProgress(float factor, int task, int totalTask, string taskName = "")
    {
       // Every progress report opens the loading screen, so progress arriving after
       // HideProgression shows it again.
       ScanningGPS.Open();
       if (!ScanningGPS.gameObject.activeInHierarchy)
       {
           ScanningGPS.Open();
       }
       ScanningGPS.Progressbar.SetCurrentValue(taskName, task, totalTask, factor);
    }

    public void HideProgression()
    {
        ScanningGPS.Close();
    }

    public void OpenLocationSelector()
    {
        SelectLocationGPS.Open();
    }

    public void OpenLocationSelector(GeoCoordinate currentPosition, List<IXRGeology> locations)
    {
        SelectLocationGPS.Open(currentPosition, locations);
    }

    public void ScanMarker()
    {
        _controller.ChangeMode(ARController.Mode.Vuforia);
        ScanningMarker.Open();
    }

    public void DisplayXRData(XRDataWrapper xrData)
    {
        this.XRObjectDisplayer.Open(xrData);
        // The touch camera is restarted each time an object is displayed.
        CameraTouchControl.Restart();
    }

    public void ResetTouchCamera()
    {
        CameraTouchControl.Restart();
    }

    public void SwitchCamera()
    {
        // Which camera is showing is judged by whether the webcam render object is active. Stop
        // deactivates that object and Play activates it, so each call flips to the other camera.
        if (_frontCameraRender.gameObject.activeInHierarchy)
        {
            _frontCameraRender.Stop();
            ChangeCameraDirection(CameraDevice.CameraDirection.CAMERA_BACK);
            SetVideoBackgroundPlane(true);
            Debug.Log("ARVIEW : Switch to back camera (Vuforia default)");
        }
        else
        {
            // Vuforia's camera and tracker are torn down before the webcam opens the front camera,
            // and the background plane is hidden so the webcam image shows.
            DeinitVuforiaCamera();
            _frontCameraRender.SwitchCamera(true);
            _frontCameraRender.Play();
            SetVideoBackgroundPlane(false);
            Debug.Log("ARVIEW : Switch to Front camera");
        }
    }

    private void DeinitVuforiaCamera()
    {
        // The camera is stopped, then deinitialized, then the object tracker is stopped.
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();
        TrackerManager.Instance.GetTracker<ObjectTracker>().Stop();
    }

    private void ChangeCameraDirection(CameraDevice.CameraDirection direction, bool mirror = false)
    {
        // Reinitializes Vuforia's camera in the given direction, restarts it and the object
        // tracker, then pauses and resumes Vuforia.
        CameraDevice.Instance.Init(direction);
        CameraDevice.Instance.Start();
        
        TrackerManager.Instance.GetTracker<ObjectTracker>().Start();
        VuforiaUnity.OnPause();
        VuforiaUnity.OnResume();
    }

    private void SetVideoBackgroundPlane(bool isActive)
    {
       // Inactive children are included, so a plane hidden by an earlier switch can still be found
       // and shown again.
       ARCamera.GetComponentInChildren<BackgroundPlaneBehaviour>(true).SetActiveOfGameObject(isActive);
    }
} 
