// Stand-in for Unity's UnityEngine (WWW) and UnityEngine.Networking (imported only): not Unity's code; written from
// the callers. There is no network: a URL is read from the file StandIn.StandInData.LocalFileOf gives (file://, plain
// paths, Firebase Storage download URLs). Any other host fails with "Cannot resolve destination host", a missing file
// with "404 Not Found". A download is done one frame after it starts (progress 0, then 1).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>One download: the file is read at once, its result shows from the next frame on.</summary>
    internal sealed class Download
    {
        private readonly int _frame = Time.frameCount + 1;
        private readonly byte[] _bytes;
        private readonly string _error, _name = "";
        private Texture2D _texture;
        private AudioClip _clip;

        public Download(string url)
        {
            string file = StandIn.StandInData.LocalFileOf(url);
            if (file == null) _error = "Cannot resolve destination host";
            else if (!File.Exists(file)) _error = "404 Not Found";
            else { _bytes = File.ReadAllBytes(file); _name = Path.GetFileNameWithoutExtension(file); }
        }

        public bool Done => Time.frameCount >= _frame;
        public string Error => Done ? _error : null;
        public byte[] Bytes => Done && _bytes != null ? _bytes : new byte[0];
        public Texture2D Texture => _texture ??= Done && _bytes != null ? (Texture2D)AssetJson.FromBytes(_bytes, _name, typeof(Texture2D), null) : null;
        public AudioClip Clip => _clip ??= Done && _bytes != null ? AudioClip.FromFile(_name, _bytes) : null;
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly Download _d;
        private AssetBundle _bundle;

        public WWW(string url) { _d = new Download(url); }

        public override bool keepWaiting => !isDone;
        public bool isDone => _d.Done;
        public float progress => isDone ? 1f : 0f;
        public string error => _d.Error;
        public int bytesDownloaded => _d.Bytes.Length;
        public Texture2D texture => _d.Texture;
        /// <summary>The bundle in the downloaded bytes; null (an error logged) when they hold none.</summary>
        public AssetBundle assetBundle => _bundle ??= isDone ? AssetBundle.LoadFromMemory(_d.Bytes) : null;
        public AudioClip GetAudioClip(bool threeD = false, bool stream = false) => _d.Clip;
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Imported by scripts that call none of it.</summary>
    internal static class ImportedOnly { }
}
