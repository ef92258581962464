/// <summary>
/// Something with an id and a display name.
/// </summary>
public interface IIdentify
{
    string GetIdentify();
    string GetName();
}
