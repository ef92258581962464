/// <summary>
/// A site with its category, position and images.
/// </summary>
public interface ILocation : IIdentify, IImageGallery
{
    string GetCategory();
    string GetLocationArea();
    GeoCoordinate GetGeocoordinate();
}
