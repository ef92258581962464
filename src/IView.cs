/// <summary>
/// A screen a controller opens and closes.
/// </summary>
public interface IView
{
    void Open();
    void Close();
}
