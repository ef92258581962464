// Stand-in for Unity's UnityEngine (WWW) and UnityEngine.Networking (UnityWebRequest): not Unity's code; written from
// the callers. There is no network: a URL is read from the file StandIn.StandInData.LocalFileOf gives (file://, plain
// paths, Firebase Storage download URLs). Any other host fails with "Cannot resolve destination host", a missing file
// with "404 Not Found". A download is done one frame after it starts (progress 0, then 1).
using System;
using System.IO;
using UnityEngine.Networking;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    /// <summary>One download: the file is read at once, its result shows from the next frame on.</summary>
    internal sealed class Download
    {
        private readonly int _frame = Time.frameCount + 1;
        private readonly byte[] _bytes;
        private readonly string _error, _name = "";
        private Texture2D _texture;
        private AudioClip _clip;
        public readonly long Code;

        public Download(string url)
        {
            string file = StandIn.StandInData.LocalFileOf(url);
            if (file == null) _error = "Cannot resolve destination host";
            else if (!File.Exists(file)) { _error = "404 Not Found"; Code = 404; }
            else { _bytes = File.ReadAllBytes(file); Code = 200; _name = Path.GetFileNameWithoutExtension(file); }
        }

        public bool Done => Time.frameCount >= _frame;
        public string Error => Done ? _error : null;
        public byte[] Bytes => Done && _bytes != null ? _bytes : new byte[0];
        public string Text => System.Text.Encoding.UTF8.GetString(Bytes);
        public Texture2D Texture => _texture ??= Done && _bytes != null ? (Texture2D)AssetJson.FromBytes(_bytes, _name, typeof(Texture2D), null) : null;
        public AudioClip Clip => _clip ??= Done && _bytes != null ? AudioClip.FromFile(_name, _bytes) : null;
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly Download _d;
        private AssetBundle _bundle;

        public WWW(string url) { this.url = url; _d = new Download(url); }

        public string url { get; }
        public override bool keepWaiting => !isDone;
        public bool isDone => _d.Done;
        public float progress => isDone ? 1f : 0f;
        public string error => _d.Error;
        public byte[] bytes => _d.Bytes;
        public int bytesDownloaded => bytes.Length;
        public string text => _d.Text;
        public Texture2D texture => _d.Texture;
        public Texture2D textureNonReadable => _d.Texture;
        /// <summary>The bundle in the downloaded bytes; null (an error logged) when they hold none.</summary>
        public AssetBundle assetBundle => _bundle ??= isDone ? AssetBundle.LoadFromMemory(bytes) : null;
        public AudioClip GetAudioClip(bool threeD = false, bool stream = false) => _d.Clip;
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        internal Download _d;

        public UnityWebRequest(string url) { this.url = url; }

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            _d = new Download(url);
            if (downloadHandler != null) downloadHandler._d = _d;
            return new UnityWebRequestAsyncOperation(this);
        }

        public bool isDone => _d != null && _d.Done;
        public Result result => !isDone ? Result.InProgress : _d.Error == null ? Result.Success : _d.Code == 404 ? Result.ProtocolError : Result.ConnectionError;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        public string error => _d?.Error;
        public long responseCode => isDone ? _d.Code : 0;
        public float downloadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes => isDone ? (ulong)_d.Bytes.Length : 0;
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
            Poll(System.Threading.SynchronizationContext.Current);
        }

        // Completes on the player loop (next frame) even when nothing polls it.
        private void Poll(System.Threading.SynchronizationContext context) => context?.Post(_ => { if (isDone) return; Poll(context); }, null);

        public override bool isDone { get { if (webRequest.isDone) Complete(); return base.isDone; } }
        public override float progress => webRequest.downloadProgress;
    }

    public class DownloadHandler : IDisposable
    {
        internal Download _d;
        public bool isDone => _d != null && _d.Done;
        public byte[] data => _d?.Bytes;
        public string text => _d?.Text;
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public DownloadHandlerTexture(bool readable = true) { }
        public Texture2D texture => _d?.Texture;
        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        public DownloadHandlerAudioClip(string url, AudioType audioType) { }
        public AudioClip audioClip => _d?.Clip;
        public static AudioClip GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri, bool nonReadable = false) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture(!nonReadable) };
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerAudioClip(uri, audioType) };
    }
}
