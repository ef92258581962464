using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A picture by URL: each URL is downloaded once (WWW) and its texture kept for the whole run.
/// </summary>
public class CacheImage : ITexture
{
    class Entry
    {
        public WWW Download;
        public Texture Texture;
    }

    static readonly Dictionary<string, Entry> Cache = new Dictionary<string, Entry>();

    readonly string _url;

    /// <summary>
    /// Starts the download at once, unless the URL was asked for before.
    /// </summary>
    public CacheImage(string url)
    {
        _url = url;
        Request(url);
    }

    public Texture GetTexture()
    {
        return GetCacheTexture(_url);
    }

    public bool IsReady()
    {
        return GetTexture() != null;
    }

    /// <summary>
    /// The texture of the URL once downloaded, else null; the first call starts the download. A
    /// failed download stays null.
    /// </summary>
    public static Texture GetCacheTexture(string url)
    {
        Entry entry = Request(url);
        if (entry?.Download != null && entry.Download.isDone)
        {
            if (string.IsNullOrEmpty(entry.Download.error))
                entry.Texture = entry.Download.texture;
            else
                Debug.LogWarning("Image download failed [" + url + "] : " + entry.Download.error);
            entry.Download.Dispose();
            entry.Download = null;
        }
        return entry?.Texture;
    }

    static Entry Request(string url)
    {
        if (string.IsNullOrEmpty(url))
            return null;

        if (!Cache.TryGetValue(url, out Entry entry))
        {
            entry = new Entry() { Download = new WWW(url) };
            Cache.Add(url, entry);
        }
        return entry;
    }
}
