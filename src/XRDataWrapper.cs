/// <summary>
/// Presents an XRData's ID and a separate geology source as one object; if either reference is
/// null, it falls back to "-", an empty name, the default coordinate, or zero range and angle.
/// </summary>
public class XRDataWrapper : IXRInformation, IXRGeology
{
    public XRData ReferenceData;
    public IXRGeology ReferenceGeology;
    public string ID => ReferenceData?.ID ?? "-"; 

    public string GetName() => ReferenceGeology?.GetName() ?? string.Empty;
    public GeoCoordinate GetGeocoordinate() => ReferenceGeology?.GetGeocoordinate() ?? default;
    public float GetDetectedRange() => ReferenceGeology?.GetDetectedRange() ?? 0;
    public float GetDetectedAngle()=> ReferenceGeology?.GetDetectedAngle() ?? 0;
}
