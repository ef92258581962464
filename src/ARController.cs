/*
 * Runs the AR scan flow for the attached ARView. In GPS mode, a coroutine waits for the location
 * system, keeps every location within 500 of the given position and passes the list to the view's
 * selector. Picking a location, by ID or by a scanned entry, starts a promise chain: wait for the
 * XR bundle database, look up the bundle by ID, cache it, pair it with the location and hand it to
 * the view. ChangeMode switches between marker tracking with touch camera control and gyro camera
 * control. Every step reports through View, so SetView must have received an ARView before any
 * scan or activation starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.System;
using Gaia.Application;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Pool;
using RSG;
using SWork;
using SWork.Data;
using SWork.System;
using SWork.Unity.Extension;
using UnityEngine;
using Vuforia;
using Registry.UI;

public class ARController : ControllerBase<ARController>
{
    private GeoCoordinate _lastPosition;
    public enum Mode
    {
        None,
        GPS,
        Vuforia
    }

    public ARView View
    {
        get { return (ARView) base.GetView(); }
    }

    /// <summary>
    /// Loaded bundles keyed by XRData.ID; the first bundle stored for an ID is kept and later ones
    /// with the same ID are not added.
    /// </summary>
    private Dictionary<string, XRData> _loadedData = new Dictionary<string, XRData>();

    /// <summary>
    /// Any view that is not an ARView is ignored, so View keeps whatever was set before.
    /// </summary>
    public override void SetView(IView view)
    {
        if (view is ARView)
        {
            base.SetView(view);
        }
    }

    public void ChangeMode(Mode mode)
    {
        // If the gyro camera has an OriginalTransform, its pose is reset first, so each mode
        // change starts from that stored transform.
        View.CameraGyroControl.GetComponent<OriginalTransform>().ObjectOrNull()?.ResetTransform();
        // Only Vuforia turns marker tracking on and uses touch control; GPS and None both turn
        // tracking off and use the gyro camera.
        if (mode == Mode.Vuforia)
        {
            MarkerXR.EnableTrack = true;
            View.CameraGyroControl.enabled = false;
            View.CameraTouchControl.enabled = true;
        }
        else
        {
            MarkerXR.EnableTrack = false;
            View.CameraGyroControl.enabled = true;
            View.CameraTouchControl.enabled = false;
        }
    }

    /// <summary>
    /// Adapts an ILocation to IXRGeology and IXRInformation, adding the distance and angle measured
    /// at scan time; the fixed 0 to 500 detect range matches the scan radius.
    /// </summary>
    private class LocationWrapper : IXRGeology, IXRInformation
    {
        public ILocation ReferenceLocation;
        public GeoCoordinate Coordinate;
        public float DetectedAngle;
        public float DetectedRange;

        string IXRInformation.ID => ReferenceLocation.GetIdentify();

        public GeoCoordinate GetGeocoordinate()
        {
            return Coordinate;
        }

        public string GetIdentify()
        {
            return ReferenceLocation.GetIdentify();
        }


        public string GetName()
        {
            return ReferenceLocation.GetName();
        }

        public float GetMaximumDetectRange()
        {
            return 500;
        }

        public float GetMinimumDetectRange()
        {
            return 0;
        }

        public float GetDetectedRange()
        {
            return DetectedRange;
        }

        public float GetDetectedAngle()
        {
            return DetectedAngle;
        }
    }

    public void ScanGPS()
    {
        // Only latitude and longitude are copied from the last input position into a new
        // coordinate.
        var currentLocation = LocationInput.Instance.LastPosition;

        var location = new GeoCoordinate()
        {
            Latitude = currentLocation.Latitude,
            Longitude = currentLocation.Longtitude
        };

        ScanGPS(location);
    }

    public void ScanGPS(GeoCoordinate location)
    {
        // The scan runs as a coroutine on StaticCoroutine's instance, and ShowScanResult receives
        // the position and results when it finishes.
        StaticCoroutine.Instance.StartCoroutine(ScaningLocation(location, ShowScanResult));
    }

    /// <summary>
    /// Waits with no timeout until the location system is ready, then keeps every location within
    /// 500 m. DetectedRange holds the distance and DetectedAngle holds the value from
    /// CalculateAngle. The callback still runs with an empty list when nothing is in range.
    /// </summary>
    private IEnumerator ScaningLocation(GeoCoordinate currentLocation,
        Action<GeoCoordinate, List<IXRGeology>> doAfterFinish)
    {
        Debug.Log("Waiting location system is ready.");
        // The first stage is reported as task 1 of 2 at zero progress while the location system
        // connects.
        View.UpdateScaningLocationProgress(0, task: 1, 2, taskName: "Connecting server");
        while (!LocationSystem.Instance.IsReady())
        {
            yield return null;
        }

        Debug.Log("Location system is ready.");
        LocationSystem.Instance.GetLocationList().Then(database =>
        {
            var locations = new List<IXRGeology>();
            View.UpdateScaningLocationProgress(0, task: 1, 2, taskName: "Scan XR location");
            foreach (ILocation location in database)
            {
                // The comparison is inclusive: a location 500.0 away is kept, one 500.1 away is
                // dropped.
                var distance = (float) GeoCoordinate.CalculateDistance(currentLocation, location.GetGeocoordinate());
                if (distance <= 500)
                {
                    // The angle is computed only for locations that passed the distance check.
                    var angle = (float) GeoCoordinate.CalculateAngle(currentLocation, location.GetGeocoordinate());

                    locations.Add(new LocationWrapper()
                    {
                        ReferenceLocation = location,
                        Coordinate = location.GetGeocoordinate(),
                        DetectedRange = distance,
                        DetectedAngle = angle,
                    });
                }
            }

            doAfterFinish?.Invoke(currentLocation, locations);
        });
    }

     void ShowScanResult(GeoCoordinate location, List<IXRGeology> locations)
    {
        Debug.Log("Open selector");
        View.OpenLocationSelector(location, locations);
    }
     /// <summary>
     /// Reports three stages at 1/3, 2/3 and 3/3. A null location makes CreateWrapper reject, so
     /// Catch logs it and the later stages are skipped. Finally hides progress, but the nested
     /// ActiveXRObject reopens it when it reports progress, because each progress update opens the
     /// loading screen.
     /// </summary>
     public void ActiveXRObject(string ID)
    {
        View.UpdateScaningLocationProgress(1.0f / 3.0f, 1, 3, "Connect server");
        LocationSystem.Instance.GetLocation(ID).Then((locationData) =>
            {
                View.UpdateScaningLocationProgress(2.0f / 3.0f, 2, 3, "Loading data");
                return CreateWrapper(locationData);
            })
            .Then(wrapper =>
            {
                View.UpdateScaningLocationProgress(3.0f / 3.0f, 3, 3, "Prepare data");
                ActiveXRObject(wrapper);
            })
            .Catch(exception => { Debug.LogError("Exception : " + exception); })
            .Finally(() => { View.HideProgression(); });
    }

    /// <summary>
    /// Settles at once: resolves for non-null data and rejects for null. Range and angle are zero
    /// because no scan position exists on this path.
    /// </summary>
    private IPromise<LocationWrapper> CreateWrapper(ILocation locationData)
    {
        var promise = new Promise<LocationWrapper>();


        if (locationData != null)
        {
            LocationWrapper wrapper = new LocationWrapper()
            {
                ReferenceLocation = locationData,
                DetectedRange = 0,
                DetectedAngle = 0,
                Coordinate = locationData.GetGeocoordinate()
            };

            promise.Resolve(wrapper);
        }
        else
        {
            promise.Reject(new Exception("NO location data"));
        }

        return promise;
    }

    /// <summary>
    /// Loops while waitConition returns true, so the condition must report "not ready yet". Each
    /// frame adds Time.deltaTime to a counter capped by the constant 10 seconds. For example, at 60
    /// fps the bar reaches 1 after about 600 frames.
    /// </summary>
    public IEnumerator Waiting(Func<bool> waitConition, float maxWait, Action doafterReject, Action doAfterFinish, int task = 1, int totalTask = 1, string taskName ="")
    {
        const float MAX_WAIT_SECOND = 10;
        float couting = 0;
        while (waitConition() && couting < MAX_WAIT_SECOND)
        {
            couting += Time.deltaTime;
            View.UpdateScaningLocationProgress(couting / MAX_WAIT_SECOND);
            View.UpdateScaningLocationProgress(couting / MAX_WAIT_SECOND, task,totalTask, taskName);
            Debug.Log("Waiting Condition not ready");
            yield return null;
        }

        // doafterReject runs whenever the counter reached 10 seconds, even if the condition turned
        // false in that same frame.
        if (couting >= MAX_WAIT_SECOND)
        {
            doafterReject?.Invoke();
        }
        else
        {
            doAfterFinish?.Invoke();
        }
    }

     public void ActiveXRObject(IXRGeology geoData)
    {
        // Marker tracking is switched off so no new marker is picked up while this object loads.
        MarkerXR.EnableTrack = false;
        Debug.Log("Active xr object , IXRGeo = " + geoData.ID + " , " + geoData.GetName());
        // If Find returns null, SaveDataToCache passes null on, and a wrapper with null
        // ReferenceData is still built and sent to the view.
        Promises.Coroutine<IXRGeology>(
            promise => ActiveOrDownloadDatabundle(promise, geoData))
            .Then(xrGeo => FindXRBundleWithID(xrGeo.ID))
            .Then(xr => SaveDataToCache(xr))
            .Then(xr => GenerateGeoXRData(geoData, xr))
            .Then(xr => SendObjectToDisplay(xr))
            .Finally(() => { View.HideProgression(); });
    }

    /// <summary>
    /// Initialize is called on every activation, then IsReady is polled once per frame while the
    /// database's own progress fields are mirrored to the view. It resolves with the unchanged
    /// geoData.
    /// </summary>
    private IEnumerator ActiveOrDownloadDatabundle(Promise<IXRGeology> promise, IXRGeology geoData)
    {
        View.UpdateScaningLocationProgress(0, task: 1, totalTask: 1, "Connect server");

        Debug.Log("XRBundle not ready yet");
        XRBundleDatabase.Instance.Initialize();
        while (!XRBundleDatabase.Instance.IsReady)
        {
           View.UpdateScaningLocationProgress(XRBundleDatabase.Instance.CompleteProgressed,XRBundleDatabase.Instance.Task,XRBundleDatabase.Instance.TotalTask,XRBundleDatabase.Instance.TaskName);
           yield return null;
        }

        Debug.Log("xr bundle completed");
        promise.Resolve(geoData);
    }

    private XRData FindXRBundleWithID(string id)
    {
        return XRBundleDatabase.Instance.Find(id);
    }

    /// <summary>
    /// Returns null without caching when data or its ID is null. For a duplicate ID, the argument
    /// passed in is returned, not the entry already cached.
    /// </summary>
    private XRData SaveDataToCache(XRData data)
    {
        if (data == null || data.ID == null)
        {
            return null;
        }

        if (!_loadedData.ContainsKey(data.ID))
        {
            _loadedData.Add(data.ID, data);
        }

        return data;
    }

    private XRDataWrapper GenerateGeoXRData(IXRGeology geoData, XRData data)
    {
        return new XRDataWrapper()
        {
            ReferenceData = data,
            ReferenceGeology = geoData
        };
    }

     void SendObjectToDisplay(XRDataWrapper xrData)
    {
        // Logs a placeholder when the wrapper or its ID is null, but still forwards the wrapper to
        // the view.
        Debug.Log("Send obejct to display -> " + (xrData?.ID ?? "NO OBJECT!"));
        View.DisplayXRData(xrData);
    }
}
