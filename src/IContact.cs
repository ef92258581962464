/// <summary>
/// A site's contact details.
/// </summary>
public interface IContact
{
    string GetContactDescription();
    string GetTelphone();
    string GetEmail();
    string GetWebsite();
    GeoCoordinate GetContactLocation();
}
