/*
 * When enabled, shows the marker-download mask if one is assigned.
 */
using System;
using UnityEngine;

[Serializable]
public class ScanMarkerDisplayer : MonoBehaviour
{
    public GameObject MarkerDownloaderMask;

    private void OnEnable()
    {
        if (MarkerDownloaderMask != null)
        {
            MarkerDownloaderMask.gameObject.SetActive(true);
        }
    }
}
