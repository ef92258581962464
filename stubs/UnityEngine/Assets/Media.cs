// Stand-in for Unity's UnityEngine (audio, animator, camera, canvas, screen) and UnityEngine.Video: not Unity's
// code; written from the callers. Nothing is heard or drawn: the components keep the state they are told, playing
// runs on the player loop's clock (Time.time) and ends when a clip's known length has passed (length 0 = unknown:
// plays until stopped).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A clip from a file's bytes: its length from a WAV header when there is one, else 0.</summary>
        internal static AudioClip FromFile(string name, byte[] b)
        {
            float length = 0;
            if (b.Length >= 12 && System.Text.Encoding.ASCII.GetString(b, 0, 4) == "RIFF" && System.Text.Encoding.ASCII.GetString(b, 8, 4) == "WAVE")
            {
                int byteRate = 0;
                for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
                {
                    string id = System.Text.Encoding.ASCII.GetString(b, i, 4);
                    if (id == "fmt " && i + 20 <= b.Length) byteRate = BitConverter.ToInt32(b, i + 16);
                    if (id == "data" && byteRate > 0) { length = (float)BitConverter.ToInt32(b, i + 4) / byteRate; break; }
                }
            }
            return new AudioClip { name = name, length = length };
        }
    }

    /// <summary>Shared by AudioSource and VideoPlayer: a start time on Time.time.</summary>
    internal struct Playback
    {
        private float _start;
        private bool _on;
        public void Play() { _start = Time.time; _on = true; }
        public void Stop() => _on = false;
        public bool Playing(double length) => _on && (length <= 0 || Time.time - _start <= length);
    }

    public class AudioSource : Behaviour
    {
        private Playback _p;
        public AudioClip clip { get; set; }
        public bool isPlaying => clip != null && _p.Playing(clip.length);
        public void Play() => _p.Play();
        public void Stop() => _p.Stop();
    }

    /// <summary>Records the state it is told to play and its parameters.</summary>
    public class Animator : Behaviour
    {
        public string CurrentState { get; private set; }
        private readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => CurrentState = stateName;
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => CurrentState = "#" + stateNameHash;
        public void StopPlayback() { }
        public void SetBool(string name, bool value) => Parameters[name] = value;
        public void SetFloat(string name, float value) => Parameters[name] = value;
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class CanvasRenderer : Component
    {
        private float _alpha = 1f;
        public void SetAlpha(float alpha) => _alpha = alpha;
    }

    public static class Screen
    {
        public static int width => StandIn.DeviceHost.ScreenWidth;
        public static int height => StandIn.DeviceHost.ScreenHeight;
    }
}

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    public class VideoClip : Object
    {
        public double length { get; set; }
    }

    public class VideoPlayer : Behaviour
    {
        private Playback _p;
        private VideoSource _source;
        private VideoClip _clip;
        private string _url;
        public VideoSource source { get => _source; set { _source = value; isPrepared = false; } }
        public VideoClip clip { get => _clip; set { _clip = value; isPrepared = false; } }
        public string url { get => _url; set { _url = value; isPrepared = false; } }
        public RenderTexture targetTexture { get; set; }
        private bool isPrepared;
        private double length => source == VideoSource.VideoClip && clip != null ? clip.length : 0;
        public bool isPlaying => isPrepared && _p.Playing(length);

        /// <summary>Ready when the clip is set, or the url's file (StandInData.LocalFileOf) exists; else an error is logged.</summary>
        public void Prepare()
        {
            string file = source == VideoSource.Url ? StandIn.StandInData.LocalFileOf(url) : null;
            isPrepared = source == VideoSource.VideoClip ? clip != null : file != null && File.Exists(file);
            if (!isPrepared) Debug.LogError("VideoPlayer cannot play " + (source == VideoSource.Url ? "url " + url : "a missing clip"));
        }

        public void Play() { if (!isPrepared) Prepare(); if (isPrepared) _p.Play(); }
        public void Stop() { _p.Stop(); isPrepared = false; }
    }
}
