// Stand-in for Firebase Storage (Firebase.Storage; Firebase Unity SDK): not Firebase's code; files are kept under STANDIN_DATA_DIR/storage and served by StandInData's download URLs.
using System;
using System.IO;
using System.Threading.Tasks;
using StandIn;

namespace Firebase.Storage
{
    public class FirebaseStorage
    {
        public static FirebaseStorage DefaultInstance { get; } = new FirebaseStorage();

        /// <summary>gs://bucket[/path]</summary>
        public StorageReference GetReferenceFromUrl(string url)
        {
            if (url == null || !url.StartsWith("gs://")) throw new ArgumentException("Not a gs:// URL: " + url);
            string rest = url.Substring(5);
            int i = rest.IndexOf('/');
            return new StorageReference(i < 0 ? rest : rest.Substring(0, i), "").Child(i < 0 ? "" : rest.Substring(i + 1));
        }
    }

    public class StorageReference
    {
        readonly string _bucket, _path;

        internal StorageReference(string bucket, string path) { _bucket = bucket; _path = path; }

        public StorageReference Child(string path) =>
            new StorageReference(_bucket, string.Join("/", (_path + "/" + path).Split('/', StringSplitOptions.RemoveEmptyEntries)));

        string Location => "gs://" + _bucket + "/" + _path;

        /// <summary>Uploads a local file (file:// URL or path); a missing file faults the task.</summary>
        public Task PutFileAsync(string filePath) => StubTasks.Run(() =>
        {
            string source = StandInData.LocalFileOf(filePath);
            if (source == null || !File.Exists(source)) throw new FirebaseException(404, "File not found: " + filePath);
            File.Copy(source, StandInData.StorageFile(_bucket, _path), true);
            UnityEngine.Debug.Log("[storage] stored " + Location);
        });

        public Task<Uri> GetDownloadUrlAsync() => StubTasks.Run(() =>
            File.Exists(StandInData.StorageFile(_bucket, _path)) ? new Uri(StandInData.StorageUrl(_bucket, _path))
                : throw new FirebaseException(404, "Object does not exist at location " + Location));
    }
}
