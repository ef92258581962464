/// <summary>
/// A bar showing a value against a maximum.
/// </summary>
public interface IProgression
{
}
