// Stand-in for the Vuforia Engine SDK (namespace Vuforia): not the SDK's code; written from the callers.
// No camera or image recognition here: the camera's state is kept, and a marker comes into view by a host call
// (StandIn.MarkerHost.Show), seen only while the camera runs and the ObjectTracker is started.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO }

        public static CameraDevice Instance { get; internal set; } = new CameraDevice();

        internal readonly HashSet<FocusMode> Unsupported = new HashSet<FocusMode>();
        internal bool Initialized, Started;
        internal CameraDirection Direction;
        internal FocusMode Focus;

        public bool Init(CameraDirection direction)
        {
            if (Initialized) return false;
            Initialized = true;
            Direction = direction;
            Debug.Log("[vuforia] camera initialised: " + direction);
            return true;
        }

        public bool Deinit()
        {
            if (!Initialized) return false;
            Stop();
            Initialized = false;
            return true;
        }

        public bool Start()
        {
            if (!Initialized || Started) return false;
            Started = true;
            return true;
        }

        public bool Stop()
        {
            if (!Started) return false;
            Started = false;
            TrackableBehaviour.LoseAll();
            return true;
        }

        /// <summary>False while the camera is not initialised or the device lacks the mode.</summary>
        public bool SetFocusMode(FocusMode mode)
        {
            if (!Initialized || Unsupported.Contains(mode)) return false;
            Focus = mode;
            Debug.Log("[vuforia] focus mode " + mode);
            return true;
        }
    }

    public abstract class Tracker
    {
        public bool IsActive { get; private set; }

        public bool Start()
        {
            IsActive = true;
            return true;
        }

        public void Stop()
        {
            IsActive = false;
            TrackableBehaviour.LoseAll();
        }
    }

    public class ObjectTracker : Tracker { }

    public class TrackerManager
    {
        public static TrackerManager Instance { get; internal set; } = new TrackerManager();

        private readonly ObjectTracker _objectTracker = new ObjectTracker();

        public T GetTracker<T>() where T : Tracker => _objectTracker as T;
    }

    public static class VuforiaUnity
    {
        internal static bool Paused;

        public static void OnPause()
        {
            Paused = true;
            TrackableBehaviour.LoseAll();
        }

        public static void OnResume() => Paused = false;
    }

    /// <summary>Vuforia's component on the AR camera: it starts the camera when the scene starts.</summary>
    public class VuforiaBehaviour : MonoBehaviour
    {
        private void Start()
        {
            CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_DEFAULT);
            CameraDevice.Instance.Start();
        }

        private void OnDestroy() => CameraDevice.Instance.Deinit();
    }

    /// <summary>The plane the camera image is drawn on.</summary>
    public class BackgroundPlaneBehaviour : MonoBehaviour { }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public abstract class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, DETECTED, TRACKED, EXTENDED_TRACKED }

        private readonly List<ITrackableEventHandler> _handlers = new List<ITrackableEventHandler>();

        /// <summary>The target's name in the database (set by the scene).</summary>
        public string TrackableName { get; set; }
        public Status CurrentStatus { get; private set; }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            _handlers.Add(handler);
        }

        public bool UnregisterTrackableEventHandler(ITrackableEventHandler handler) => _handlers.Remove(handler);

        internal void SetStatus(Status status)
        {
            if (status == CurrentStatus) return;
            var previous = CurrentStatus;
            CurrentStatus = status;
            Debug.Log("[vuforia] " + TrackableName + ": " + status);
            foreach (var handler in _handlers.ToArray()) handler.OnTrackableStateChanged(previous, status);
        }

        internal static bool Tracking => CameraDevice.Instance.Started && !VuforiaUnity.Paused
            && TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive;

        internal static void LoseAll()
        {
            foreach (var t in FindObjectsOfType<TrackableBehaviour>()) t.SetStatus(Status.NO_POSE);
        }
    }

    public class ImageTargetBehaviour : TrackableBehaviour { }
}

namespace StandIn
{
    using Vuforia;

    /// <summary>A printed marker in front of the camera.</summary>
    public static class MarkerHost
    {
        /// <summary>The marker comes into view: its image targets turn TRACKED (only while tracking runs).</summary>
        public static void Show(string trackableName) => Set(trackableName, TrackableBehaviour.Status.TRACKED);

        /// <summary>The marker leaves the view: its image targets lose their pose.</summary>
        public static void Hide(string trackableName) => Set(trackableName, TrackableBehaviour.Status.NO_POSE);

        private static void Set(string name, TrackableBehaviour.Status status)
        {
            if (!TrackableBehaviour.Tracking)
            {
                Debug.Log("[vuforia] not tracking: marker " + name + " is not seen");
                return;
            }
            foreach (var target in Object.FindObjectsOfType<ImageTargetBehaviour>())
                if (target.TrackableName == name) target.SetStatus(status);
        }
    }

    /// <summary>The device camera as Vuforia drives it, and which focus modes the device has.</summary>
    public static class VuforiaHost
    {
        /// <summary>The initialised camera's direction, or null.</summary>
        public static string CameraDirection => CameraDevice.Instance.Initialized ? CameraDevice.Instance.Direction.ToString() : null;
        public static bool CameraStarted => CameraDevice.Instance.Started;
        public static string FocusMode => CameraDevice.Instance.Focus.ToString();
        public static bool TrackerActive => TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive;

        /// <summary>Whether the device's camera has a focus mode (FOCUS_MODE_NORMAL, ..._TRIGGERAUTO, ..._CONTINUOUSAUTO).</summary>
        public static void SupportFocusMode(string mode, bool supported)
        {
            var m = (CameraDevice.FocusMode)System.Enum.Parse(typeof(CameraDevice.FocusMode), mode);
            if (supported) CameraDevice.Instance.Unsupported.Remove(m);
            else CameraDevice.Instance.Unsupported.Add(m);
        }

        /// <summary>A fresh device: camera off, tracker stopped, every focus mode supported.</summary>
        public static void Reset()
        {
            CameraDevice.Instance = new CameraDevice();
            TrackerManager.Instance = new TrackerManager();
            VuforiaUnity.Paused = false;
        }
    }
}
