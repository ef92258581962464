/*
 * Polls the device location each frame and keeps the latest latitude and longitude. Subscribers
 * are notified only when either value changes.
 */
using System;
using UnityEngine;

/// <summary>
/// Keeps the device location service running while it lives and raises LocationChangeEvent
/// whenever the last reported fix differs from the previous one.
/// </summary>
public class LocationInput : UniqueMonoBehaviour<LocationInput>
{
    public enum WorkState
    {
        None,
        Scaning,
        Done
    }

    public WorkState State { get; private set; }
    public event Action<ICoordinate> LocationChangeEvent;
    public ICoordinate LastPosition { get; private set; }

    private float _completePercentage;

    private void Awake()
    {
        _instance = this;
        // Starts from a default Coordinate with both fields at zero, so the first fix that differs
        // from zero raises the event.
        LastPosition = new Coordinate();
        Input.location.Start();
    }

    private void Update()
    {
        ICoordinate crd = new Coordinate()
        {
            Latitude = Input.location.lastData.latitude,
            Longtitude = Input.location.lastData.longitude
        };

        // Exact float comparison: any change on either axis, however small, replaces LastPosition
        // and fires LocationChangeEvent.
        if (LastPosition.Latitude != crd.Latitude || LastPosition.Longtitude != crd.Longtitude)
        {
            LastPosition = crd;
            LocationChangeEvent?.Invoke(LastPosition);
        }
    }

    private void OnDestroy()
    {
        // Stops the location service that Awake started.
        Input.location.Stop();
    }
}

public struct Coordinate : ICoordinate
{
    public float Latitude { get; set; }

    public float Longtitude { get; set; }
}
