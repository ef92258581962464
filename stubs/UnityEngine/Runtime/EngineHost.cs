// Stand-in for the Unity player's loop (engine runtime): not Unity's code. What the example player and the
// tests call to run the engine stand-in: reset, register scene builders, run frames, read the log.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace StandIn
{
    public static partial class EngineHost
    {
        private static readonly object _logLock = new object();

        /// <summary>Seconds a frame lasts (unscaled).</summary>
        public static float DeltaTime { get; set; } = 1f / 30f;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }
        /// <summary>Lines written by Debug.Log*, Application.OpenURL/Quit and the stand-ins, in order.</summary>
        public static List<string> Log { get; } = new List<string>();
        public static string CurrentScene => Engine.ActiveScene;

        /// <summary>A fresh engine: objects, time, queues, log and device state cleared; scene builders kept.</summary>
        public static void Reset()
        {
            Engine.Reset();
            QuitRequested = false;
            lock (_logLock) Log.Clear();
            ResetAssets();
            ResetUI();
            PopupHost.Reset();
            GalleryHost.Reset();
            TouchHost.Reset();
            VuforiaHost.Reset();
        }

        static partial void ResetAssets();
        static partial void ResetUI();

        public static void RegisterScene(int buildIndex, string name, Action build) => Engine.Scenes[buildIndex] = (name, build);

        public static void Frame() => Engine.Frame();
        public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }
        public static bool RunUntil(Func<bool> done, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames && !done(); i++) Engine.Frame();
            return done();
        }

        /// <summary>Makes a GameObject tree a prefab asset: never awoken or found, kept across scene loads, a template for Instantiate.</summary>
        public static GameObject Prefab(GameObject root)
        {
            root._asset = true;
            return root;
        }

        /// <summary>Every live GameObject, active or not, of the scene and of DontDestroyOnLoad.</summary>
        public static GameObject[] AllGameObjects() => Engine.Find(typeof(GameObject), true).Cast<GameObject>().ToArray();

        internal static void Write(string line)
        {
            lock (_logLock) Log.Add(line);
            Console.WriteLine(line);
        }
    }
}
