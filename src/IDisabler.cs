/// <summary>
/// Something that can be disabled, such as a banned comment.
/// </summary>
public interface IDisabler
{
    bool IsDisable();
    void SetDisable(bool isDisable);
}
