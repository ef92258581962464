using UnityEngine;
using Vuforia;

/// <summary>
/// Sits on a marker (image target). While EnableTrack is true the object tracker runs, and a marker
/// coming into view shows the AR content of the site whose ID is the marker's name.
/// </summary>
public class MarkerXR : MonoBehaviour, ITrackableEventHandler
{
    private static bool _enableTrack;

    /// <summary>
    /// Starts or stops the Vuforia object tracker; while false, markers are ignored.
    /// </summary>
    public static bool EnableTrack
    {
        get { return _enableTrack; }
        set
        {
            _enableTrack = value;
            var tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            if (value)
            {
                tracker?.Start();
            }
            else
            {
                tracker?.Stop();
            }
        }
    }

    private TrackableBehaviour _trackable;

    private void Awake()
    {
        _trackable = GetComponent<TrackableBehaviour>();
        _trackable.RegisterTrackableEventHandler(this);
    }

    private void OnDestroy()
    {
        _trackable.UnregisterTrackableEventHandler(this);
    }

    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        if (EnableTrack && IsFound(newStatus) && !IsFound(previousStatus))
        {
            Debug.Log("Marker found -> " + _trackable.TrackableName);
            ControllerBase<ARController>.Controller.ActiveXRObject(_trackable.TrackableName);
        }
    }

    private static bool IsFound(TrackableBehaviour.Status status)
    {
        return status == TrackableBehaviour.Status.DETECTED || status == TrackableBehaviour.Status.TRACKED ||
               status == TrackableBehaviour.Status.EXTENDED_TRACKED;
    }
}
