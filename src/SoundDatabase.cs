using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using RSG;
using UnityEngine;

/// <summary>
/// Downloads narration audio. Each URL is downloaded once: later calls get the same promise, except
/// after a failed download, which the next call tries again.
/// </summary>
public class SoundDatabase : UniqueBaseSystem<SoundDatabase>
{
    private readonly Dictionary<string, Promise<AudioClip>> _audio = new Dictionary<string, Promise<AudioClip>>();

    /// <summary>
    /// Reports the download progress, resolves with the clip named after the file, and rejects when
    /// the download fails.
    /// </summary>
    public IPromise<AudioClip> GetAudio(string url)
    {
        Promise<AudioClip> promise;
        if (!_audio.TryGetValue(url, out promise))
        {
            promise = new Promise<AudioClip>();
            _audio.Add(url, promise);
            StaticCoroutine.Instance.StartCoroutine(Download(url, promise));
        }

        return promise;
    }

    private IEnumerator Download(string url, Promise<AudioClip> promise)
    {
        using (WWW www = new WWW(url))
        {
            while (!www.isDone)
            {
                promise.ReportProgress(www.progress);
                yield return null;
            }

            AudioClip clip = string.IsNullOrEmpty(www.error) ? www.GetAudioClip() : null;
            if (clip == null)
            {
                _audio.Remove(url);
                promise.Reject(new Exception("Audio download failed -> " + url + " " + www.error));
                yield break;
            }

            clip.name = Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(url.Split('?')[0]));
            promise.ReportProgress(1f);
            promise.Resolve(clip);
        }
    }
}
