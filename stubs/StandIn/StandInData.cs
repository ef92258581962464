// Stand-in support shared by the stand-ins in stubs/ (not a product's code): the one folder that
// holds every stand-in's state (STANDIN_DATA_DIR), the outbox for mails and texts, and the map from
// download URLs to the files that stand for them.
using System;
using System.IO;

namespace StandIn
{
    public static class StandInData
    {
        private static string _dir;

        /// <summary>Raised when the folder changes, so stand-ins that cache state drop it.</summary>
        public static event Action Changed;

        public static string Dir
        {
            get
            {
                if (_dir == null)
                {
                    _dir = Environment.GetEnvironmentVariable("STANDIN_DATA_DIR");
                    if (string.IsNullOrEmpty(_dir)) _dir = Path.Combine(Path.GetTempPath(), "standin-data");
                }
                Directory.CreateDirectory(_dir);
                return _dir;
            }
            set
            {
                _dir = value;
                Changed?.Invoke();
            }
        }

        public static string PathOf(params string[] parts)
        {
            string path = Path.Combine(Dir, Path.Combine(parts));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }

        /// <summary>A mail or text leaves the device: one line in outbox.txt and one in the log.</summary>
        public static void Outbox(string to, string text)
        {
            string line = DateTime.UtcNow.ToString("o") + "\t" + to + "\t" + text;
            File.AppendAllText(PathOf("outbox.txt"), line + Environment.NewLine);
            UnityEngine.Debug.Log("[outbox] to " + to + ": " + text);
        }

        public const string StorageHost = "firebasestorage.googleapis.com";

        /// <summary>The download URL of a stored file: /v0/b/{bucket}/o/{escaped path}?alt=media.</summary>
        public static string StorageUrl(string bucket, string path)
        {
            return "https://" + StorageHost + "/v0/b/" + bucket + "/o/" + Uri.EscapeDataString(path) + "?alt=media";
        }

        public static string StorageFile(string bucket, string path)
        {
            return PathOf("storage", bucket, path.Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>The local file a URL stands for: file:// URLs and plain paths (a relative one not found
        /// from the working folder is read from the project folder, the one holding Resources), and Storage
        /// download URLs; null for any other host (the device is offline to it).</summary>
        public static string LocalFileOf(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            if (url.StartsWith("file://")) return Uri.UnescapeDataString(url.Substring(7));
            if (!url.Contains("://"))
                return File.Exists(url) || Path.IsPathRooted(url) || UnityEngine.Resources.Root == null ? url
                    : Path.GetFullPath(Path.Combine(UnityEngine.Resources.Root, "..", url));
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.Host != StorageHost) return null;
            string[] seg = uri.AbsolutePath.Split('/');
            // "", "v0", "b", bucket, "o", escaped path
            if (seg.Length < 6 || seg[1] != "v0" || seg[2] != "b" || seg[4] != "o") return null;
            return StorageFile(seg[3], Uri.UnescapeDataString(string.Join("/", seg, 5, seg.Length - 5)));
        }
    }
}
