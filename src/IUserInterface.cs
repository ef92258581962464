/// <summary>
/// A user interface element held by reference.
/// </summary>
public interface IUserInterface
{
}
