/// <summary>
/// Anything shown in the AR mode is found by this ID (the site's ID).
/// </summary>
public interface IXRInformation
{
    string ID { get; }
}
