/// <summary>
/// A sign-in service.
/// </summary>
public interface IAuth
{
}
