using System.Globalization;

/// <summary>
/// Builds the Google Maps directions link from OriginLocation to DestinationLocation.
/// </summary>
public class GoogleMapUrlBuilder
{
    public GeoCoordinate OriginLocation;
    public GeoCoordinate DestinationLocation;

    /// <summary>
    /// For example 13.75,100.5 to 13.7,100.49 at zoom 15 gives
    /// https://www.google.com/maps/dir/13.75,100.5/13.7,100.49/@13.7,100.49,15z
    /// </summary>
    public string GetGoogleMapDirectionURL(float zoom)
    {
        string destination = ToText(DestinationLocation);
        return "https://www.google.com/maps/dir/" + ToText(OriginLocation) + "/" + destination
            + "/@" + destination + "," + zoom.ToString(CultureInfo.InvariantCulture) + "z";
    }

    public static string ToText(GeoCoordinate coordinate)
    {
        return coordinate.Latitude.ToString(CultureInfo.InvariantCulture) + ","
            + coordinate.Longitude.ToString(CultureInfo.InvariantCulture);
    }
}
