/// <summary>
/// A user profile.
/// </summary>
public interface IUser
{
}
