using System;

/// <summary>
/// A point on the earth in degrees.
/// </summary>
public struct GeoCoordinate
{
    const double EarthRadius = 6371000;

    public double Latitude { get; set; }
    public double Longitude { get; set; }

    public GeoCoordinate(double latitude, double longitude)
    {
        Latitude = latitude;
        Longitude = longitude;
    }

    /// <summary>
    /// Great-circle distance in metres (haversine on a sphere of the earth's mean radius).
    /// </summary>
    public static double CalculateDistance(GeoCoordinate from, GeoCoordinate to)
    {
        double lat1 = ToRadian(from.Latitude), lat2 = ToRadian(to.Latitude);
        double dLat = lat2 - lat1, dLon = ToRadian(to.Longitude - from.Longitude);
        double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                   Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
        return 2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(h)));
    }

    /// <summary>
    /// Direction from one point to the other in radians, counted from east towards north, so its
    /// cosine is the east part and its sine the north part (x and z of the AR tags).
    /// </summary>
    public static double CalculateAngle(GeoCoordinate from, GeoCoordinate to)
    {
        double lat1 = ToRadian(from.Latitude), lat2 = ToRadian(to.Latitude);
        double dLon = ToRadian(to.Longitude - from.Longitude);
        double east = Math.Sin(dLon) * Math.Cos(lat2);
        double north = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);
        return Math.Atan2(north, east);
    }

    static double ToRadian(double degree)
    {
        return degree * Math.PI / 180;
    }

    public override string ToString()
    {
        return $"{Latitude:0.000000}, {Longitude:0.000000}";
    }
}
