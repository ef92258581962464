// Stand-in for the NativeGallery plug-in: not the plug-in's code; written from the callers.
// The phone's picker is the host: StandIn.GalleryHost.Pick/Cancel answers the request.
using UnityEngine;

public static class NativeGallery
{
    public delegate void MediaPickCallback(string path);

    /// <summary>Opens the picker; the callback gets the picked file's path, or null when cancelled.</summary>
    public static void GetImageFromGallery(MediaPickCallback callback, string title, string mime, int maxSize)
    {
        Debug.Log("[gallery] " + title + " (" + mime + ")");
        StandIn.GalleryHost.Request(callback);
    }
}

namespace StandIn
{
    public static class GalleryHost
    {
        private static NativeGallery.MediaPickCallback _pending;
        private static bool _hasNext;
        private static string _next;

        /// <summary>True while a pick request waits for Pick or Cancel.</summary>
        public static bool Pending => _pending != null;

        internal static void Request(NativeGallery.MediaPickCallback callback)
        {
            _pending = callback;
            if (_hasNext)
            {
                _hasNext = false;
                Answer(_next);
            }
        }

        /// <summary>Picks a file: answers the waiting request, or the next one.</summary>
        public static void Pick(string path) => Answer(path);

        /// <summary>Cancels the picker: the waiting (or next) request gets null.</summary>
        public static void Cancel() => Answer(null);

        private static void Answer(string path)
        {
            var callback = _pending;
            if (callback == null)
            {
                _hasNext = true;
                _next = path;
                return;
            }
            _pending = null;
            Debug.Log(path == null ? "[gallery] cancelled" : "[gallery] picked " + path);
            callback(path);
        }

        public static void Reset()
        {
            _pending = null;
            _hasNext = false;
            _next = null;
        }
    }
}
