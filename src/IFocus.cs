/// <summary>
/// A graphic with a focused and an unfocused look.
/// </summary>
public interface IFocus
{
    void Focus();
    void Unfocus();
}
