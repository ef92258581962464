using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Downloads the XR content bundles listed in Resources/XRBundleList (a JSON list of URLs) once, and
/// keeps the XRData items they hold. A bundle that fails to download is skipped, so with none the
/// database is ready and finds nothing.
/// </summary>
public class XRBundleDatabase : UniqueBaseSystem<XRBundleDatabase>
{
    private const string SETTING = "XRBundleList";
    private readonly List<XRData> _data = new List<XRData>();
    private bool _isInitialized;

    public bool IsReady { get; private set; }

    /// <summary>
    /// Progress of the whole download, 0 to 1; Task is the bundle in progress out of TotalTask.
    /// </summary>
    public float CompleteProgressed { get; private set; }
    public int Task { get; private set; }
    public int TotalTask { get; private set; }
    public string TaskName { get; private set; } = string.Empty;

    /// <summary>
    /// Starts the download the first time only.
    /// </summary>
    public void Initialize()
    {
        if (!_isInitialized)
        {
            _isInitialized = true;
            StaticCoroutine.Instance.StartCoroutine(Download());
        }
    }

    private IEnumerator Download()
    {
        var setting = Resources.Load<TextAsset>(SETTING);
        var urls = setting != null ? JsonConvert.DeserializeObject<string[]>(setting.text) : new string[0];
        TotalTask = urls.Length;
        for (int i = 0; i < urls.Length; i++)
        {
            Task = i + 1;
            TaskName = "Download XR bundle";
            using (WWW www = new WWW(urls[i]))
            {
                while (!www.isDone)
                {
                    CompleteProgressed = (i + www.progress) / urls.Length;
                    yield return null;
                }

                AssetBundle bundle = string.IsNullOrEmpty(www.error) ? www.assetBundle : null;
                if (bundle == null)
                {
                    Debug.LogWarning("XR bundle not loaded -> " + urls[i] + " " + www.error);
                    continue;
                }

                TaskName = "Load XR data";
                _data.AddRange(bundle.LoadAllAssets<XRData>());
            }
        }

        CompleteProgressed = 1;
        IsReady = true;
    }

    /// <summary>
    /// The first loaded item with that ID, or null when none.
    /// </summary>
    public XRData Find(string id)
    {
        return _data.FirstOrDefault(data => data.ID == id);
    }
}
