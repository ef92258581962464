// Stand-in for Unity's UnityEngine (engine runtime): not Unity's code; written from the callers.
// Time, Debug, Application and SceneManagement on the stand-in's player loop.
using System;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        internal static float _time, _deltaTime;
        internal static int _frameCount;

        public static float time => _time;
        public static float deltaTime => _deltaTime;
        public static int frameCount => _frameCount;

        internal static void Reset() { _time = _deltaTime = 0f; _frameCount = 0; }
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Write(Text(message));
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        /// <summary>
        /// Warnings, errors and exceptions become text prefixes in one shared line log, where Unity
        /// keeps the message text and tags the entry with its log type.
        /// </summary>
        public static void LogWarning(object message) => EngineHost.Write("Warning: " + Text(message));
        public static void LogError(object message) => EngineHost.Write("Error: " + Text(message));
        public static void LogException(Exception exception) => EngineHost.Write("Exception: " + exception);
        private static string Text(object message) => message is null ? "Null" : message.ToString();
    }

    public static partial class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only writes the URL to the log, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Write("OpenURL " + url);
        /// <summary>
        /// Only logs and sets a flag for the host to read, where Unity shuts the player down.
        /// </summary>
        public static void Quit()
        {
            EngineHost.Write("Quit");
            EngineHost.QuitRequested = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{

    public static class SceneManager
    {

        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName, -1);
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(null, sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestScene(sceneName, -1);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.RequestScene(null, sceneBuildIndex);

    }
}
