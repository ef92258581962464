// Stand-in for Unity's UnityEngine (device input, sensors, keyboard, player prefs): not Unity's code; written from
// the callers. The phone is StandIn.DeviceHost: host-side calls and files in StandInData.Dir set what it reports.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using StandIn;

namespace UnityEngine
{
    public static partial class Application
    {
        public static NetworkReachability internetReachability => DeviceHost.Reachability;
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public struct LocationInfo
    {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
    }

    public class LocationService
    {
        private bool _started;
        public LocationInfo lastData => _started && DeviceHost.GpsOn && DeviceHost.Fix.HasValue ? DeviceHost.Fix.Value : default;
        public void Start() => _started = true;
        public void Stop() => _started = false;
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude => DeviceHost.GyroSupported && enabled ? DeviceHost.Attitude : Quaternion.identity;
    }

    public static class Input
    {
        /// <summary>
        /// At most one touch exists here, so the count is 0 or 1, whereas Unity reports every
        /// finger on the screen.
        /// </summary>
        public static int touchCount => DeviceHost.CurrentTouch().HasValue ? 1 : 0;
        private static Touch[] touches => DeviceHost.CurrentTouch() is Touch t ? new[] { t } : new Touch[0];
        public static Touch GetTouch(int index) => touches[index];

        // The screen's touch is also mouse button 0, as on a phone.
        public static Vector3 mousePosition => DeviceHost.CurrentTouch()?.position ?? DeviceHost.LastTouchPosition;
        public static bool GetMouseButton(int button) => button == 0 && DeviceHost.CurrentTouch() is Touch t && t.phase != TouchPhase.Ended;
        public static bool GetMouseButtonDown(int button) => button == 0 && DeviceHost.CurrentTouch()?.phase == TouchPhase.Began;
        public static bool GetMouseButtonUp(int button) => button == 0 && DeviceHost.CurrentTouch()?.phase == TouchPhase.Ended;

        /// <summary>
        /// A key here is down for one frame only, so GetKey is true only in the frame in which
        /// GetKeyDown is; Unity's GetKey stays true for as long as the key is held. Unlike Unity's,
        /// this GetKey is also private.
        /// </summary>
        private static bool GetKey(KeyCode key) => DeviceHost.KeyIs(key, 0);
        public static bool GetKeyDown(KeyCode key) => DeviceHost.KeyIs(key, 0);

        /// <summary>
        /// Only the "Horizontal" and "Vertical" axes exist here, fixed to the arrow and WASD keys;
        /// Unity reads axes from the project's input settings.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
            if (axisName == "Vertical") return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1 : 0);
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        public static LocationService location => DeviceHost.Location;
        public static Gyroscope gyro => DeviceHost.Gyro;
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope => DeviceHost.GyroSupported;
        public static bool supportsLocationService => DeviceHost.GpsOn;
    }

    /// <summary>On-screen keyboard; DeviceHost.KeyboardDone closes the one opened last.</summary>
    public class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard Current;
        public static bool isSupported => true;
        public static bool hideInput { get; set; }
        public static bool visible => Current != null && Current.active;
        /// <summary>Screen pixels the keyboard covers: the lower 40% of the screen, measured from the top.</summary>
        public static Rect area => visible ? new Rect(0, Screen.height * 0.6f, Screen.width, Screen.height * 0.4f) : new Rect();

        internal bool active = true;

        /// <summary>
        /// Only keyboardType is used, and only for the log: the text, placeholder, character limit
        /// and other options are dropped, while Unity's keyboard starts with the given text and
        /// keeps what is typed.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true,
            bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "", int characterLimit = 0)
        {
            Current = new TouchScreenKeyboard();
            Debug.Log("Keyboard opened (" + keyboardType + ")");
            return Current;
        }
    }

    /// <summary>Kept as JSON in StandInData.Dir/playerprefs.json, written on every change.</summary>
    public static class PlayerPrefs
    {
        private static JObject _data;
        static PlayerPrefs() { StandInData.Changed += () => _data = null; }

        private static string FilePath => StandInData.PathOf("playerprefs.json");
        private static JObject Data => _data ??= File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
        private static T Get<T>(string key, T defaultValue, JTokenType type) => Data[key] is JToken v && v.Type == type ? v.Value<T>() : defaultValue;
        private static void Set(string key, JToken value) { Data[key] = value; Save(); }

        public static void SetString(string key, string value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue, JTokenType.String);
        private static void Save() => File.WriteAllText(FilePath, Data.ToString());
    }
}

namespace StandIn
{
    using UnityEngine;

    public static partial class EngineHost
    {
        static partial void ResetAssets() => DeviceHost.ResetDevice();
    }

    /// <summary>The phone the app runs on: network, GPS, gyroscope, touch, keys, keyboard, cameras, screen.
    /// Files in StandInData.Dir give the default "reachability" (none|wifi|carrier;
    /// default wifi). A fresh device (ResetDevice, also on a new StandInData.Dir) has no
    /// GPS fix, no gyroscope, a back and a front camera, a 1080x1920 screen and no touch.</summary>
    public static class DeviceHost
    {
        private static string _reachability;
        private static Touch? _touch;
        private static int _touchFrame, _keyFrame;
        private static KeyCode _key;

        internal static bool GpsOn, GyroSupported;
        internal static LocationInfo? Fix;
        internal static Quaternion Attitude;
        internal static LocationService Location;
        internal static UnityEngine.Gyroscope Gyro;
        internal static List<WebCamDevice> Cameras;
        internal static int ScreenWidth, ScreenHeight;
        internal static Vector2 LastTouchPosition;

        static DeviceHost()
        {
            StandInData.Changed += ResetDevice;
            ResetDevice();
        }

        public static void ResetDevice()
        {
            _reachability = null;
            _touch = null;
            _touchFrame = _keyFrame = -10;
            GpsOn = true;
            GyroSupported = false;
            Fix = null;
            Attitude = Quaternion.identity;
            Location = new LocationService();
            Gyro = new UnityEngine.Gyroscope();
            Cameras = new List<WebCamDevice> { new WebCamDevice { _name = "Back Camera" }, new WebCamDevice { _name = "Front Camera", _front = true } };
            ScreenWidth = 1080;
            ScreenHeight = 1920;
            LastTouchPosition = Vector2.zero;
            TouchScreenKeyboard.Current = null;
        }

        private static string Setting(string overridden, string file)
        {
            string path = Path.Combine(StandInData.Dir, file);
            return overridden ?? (File.Exists(path) ? File.ReadAllText(path).Trim() : null);
        }

        internal static NetworkReachability Reachability
        {
            get
            {
                switch (Setting(_reachability, "reachability")?.ToLowerInvariant())
                {
                    case "none": return NetworkReachability.NotReachable;
                    case "carrier": return NetworkReachability.ReachableViaCarrierDataNetwork;
                    default: return NetworkReachability.ReachableViaLocalAreaNetwork;
                }
            }
        }

        // A host call acts in the next frame the player runs (Time.frameCount + 1).
        private static int Next => Time.frameCount + 1;

        /// <summary>The screen's touch this frame: its event phase in the frame it happens, then Stationary; gone after Ended.</summary>
        internal static Touch? CurrentTouch()
        {
            if (_touch is not Touch t || Time.frameCount <= _touchFrame) return _touch;
            if (t.phase == TouchPhase.Ended) return null;
            t.phase = TouchPhase.Stationary;
            t.deltaPosition = Vector2.zero;
            return t;
        }

        internal static bool KeyIs(KeyCode key, int framesAfter) => _key == key && Time.frameCount == _keyFrame + framesAfter;

        private static void SetTouch(float x, float y, float dx, float dy, TouchPhase phase)
        {
            _touch = new Touch { position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy), phase = phase };
            LastTouchPosition = new Vector2(x, y);
            _touchFrame = Next;
        }

        public static void SetReachability(string state) => _reachability = state;
        public static void SetGps(double lat, double lon)
        {
            GpsOn = true;
            Fix = new LocationInfo { latitude = (float)lat, longitude = (float)lon, };
        }
        /// <summary>The phone has no location service (or it is turned off): no fix, a started service fails.</summary>
        public static void GpsOff() { GpsOn = false; Fix = null; }
        public static void SetGyro(bool supported) => GyroSupported = supported;
        public static void SetAttitude(float x, float y, float z) => Attitude = Quaternion.Euler(x, y, z);
        public static void Touch(float x, float y) => SetTouch(x, y, 0, 0, TouchPhase.Began);
        /// <summary>The finger is now at (x, y), having moved by (dx, dy) since the last frame.</summary>
        public static void Drag(float x, float y, float dx, float dy) => SetTouch(x, y, dx, dy, TouchPhase.Moved);
        public static void Release() { if (CurrentTouch() is Touch t) SetTouch(t.position.x, t.position.y, 0, 0, TouchPhase.Ended); }
        public static void Key(string keyCode) { _key = Enum.Parse<KeyCode>(keyCode, true); _keyFrame = Next; }
        public static void KeyboardDone() { if (TouchScreenKeyboard.visible) TouchScreenKeyboard.Current.active = false; }
        /// <summary>The device's cameras: "name:front,name:back" (empty: none).</summary>
        public static void SetCameras(string spec)
        {
            Cameras.Clear();
            foreach (string c in spec.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                int i = c.LastIndexOf(':');
                AddCamera(i < 0 ? c : c.Substring(0, i), i >= 0 && c.Substring(i + 1).Trim().ToLowerInvariant() == "front");
            }
        }
        public static void AddCamera(string name, bool front) => Cameras.Add(new WebCamDevice { _name = name, _front = front });
        public static void SetScreen(int w, int h) { ScreenWidth = w; ScreenHeight = h; }
    }
}
