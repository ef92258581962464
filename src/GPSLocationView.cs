/*
 * Shows scanned locations as pooled 3D buttons around the camera. Opening with results writes the
 * current position and places one button per location, nearest first, each raised higher than the
 * last. Clicking a button asks ARController to activate that location. Closing deactivates every
 * pooled button.
 */
using RSG;
using UnityEngine;
using Registry.UI;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Pool;
using SWork.Unity.Extension;


public class GPSLocationView : CanvasUI
{
    public Camera Camera;
    public LocationInput ScanInput;
    public Text LocationText;

    [Header("Prefab")] public ARLocationButton ARLocationButton;

    /// <summary>
    /// Static, so a single pool serves every instance. It is created on the first OnInitialize, and
    /// its factory stays bound to that first instance and its prefab.
    /// </summary>
    static PoolManager<ARLocationButton> _objectPool;

    protected override void OnInitialize()
    {
        base.OnInitialize();
        if (_objectPool == null)
        {
            _objectPool = new PoolManager<ARLocationButton>(CreateInstance);
        }
    }

    public void Open(GeoCoordinate currentLocation, List<IXRGeology> locations)
    {
        Open();
        LocationText.Set(currentLocation.ToString());
        GenerateLocationTag(locations);
    }

    protected override void OnClose()
    {
        base.OnClose();
        _objectPool.DeactiveAllObject(OnDeactiveLocationTag);
    }

    private ARLocationButton CreateInstance()
    {
        var locationButton = Instantiate(ARLocationButton);
        locationButton.gameObject.name = "[Tag] Object " + _objectPool.GetObjectCount();

        locationButton.DeactiveGameObject();
        // Buttons are kept across scene loads.
        DontDestroyOnLoad(locationButton.gameObject);
        return locationButton;
    }

    const float MIN_FLOATING = 0f;
    const float MAX_FLOATING = 200f;

    private void GenerateLocationTag(List<IXRGeology> locations)
    {
        var order = 0;
        var count = locations.Count();

        // Spreads the buttons over a height of 200. For example, 4 locations are 50 apart at
        // heights 0, 50, 100 and 150. An empty list runs no iterations.
        var floatPerOrder = MAX_FLOATING / count;

        // The pool is marked reusable before placing buttons, and Cleanup runs afterwards with
        // OnDeactiveLocationTag; this order is repeated on every call.
        _objectPool.MarkAllAsReusable();
        // Sorted by detected range, so the nearest location sits lowest.
        foreach (IXRGeology location in locations.OrderBy(location => location.GetDetectedRange()))
        {
            _objectPool.ActivateObject((arButton) =>
            {
                // Sets the height only; SpawnObjectToMap keeps y and sets x and z.
                arButton.transform.position = new Vector3(0, floatPerOrder * order, 0);
                SpawnObjectToMap(arButton, location);
            });

            order++;
        }

        _objectPool.Cleanup(OnDeactiveLocationTag);
    }

    private void SpawnObjectToMap(ARLocationButton arButton, IXRGeology location)
    {
        // The handler is cleared before it is added, so a reused button does not also fire for the
        // location it showed before.
        arButton.OnClick = null;
        arButton.OnClick += () => { DisplayModel(location); };
        arButton.Open(location.GetName());

        arButton.AutoRotate.Target = Camera.transform;

        arButton.SetCameraInput(Camera);
        // Converts the angle (radians, for Mathf) and range to x/z, offset by 10 on both axes. For
        // example, angle 0 and range 100 give x = 110 and z = 10.
        arButton.transform.position = new Vector3(10 + (Mathf.Cos(location.GetDetectedAngle()) * location.GetDetectedRange()),
            arButton.transform.position.y, 10 + (Mathf.Sin(location.GetDetectedAngle()) * location.GetDetectedRange()));
    }

    private void DisplayModel(IXRGeology location)
    {
        Debug.Log("click object -> " + location.GetName() + "," + location.ID);
        ControllerBase<ARController>.Controller.ActiveXRObject(location);
    }

    private void OnDeactiveLocationTag(ARLocationButton arButton)
    {
        // Clears the label before closing.
        arButton.Open(String.Empty);
        arButton.Close();
    }
}
