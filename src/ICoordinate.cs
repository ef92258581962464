/// <summary>
/// A device position in degrees.
/// </summary>
public interface ICoordinate
{
    float Latitude { get; }
    float Longtitude { get; }
}
