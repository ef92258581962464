/// <summary>
/// A place found by the AR scan: its name and coordinate, and how far (metres) and at which bearing
/// (radians) it was detected from the scan position.
/// </summary>
public interface IXRGeology : IXRInformation
{
    string GetName();
    GeoCoordinate GetGeocoordinate();
    float GetDetectedRange();
    float GetDetectedAngle();
}
