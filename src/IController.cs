/// <summary>
/// A screen controller, as listed in CoreController.AllController.
/// </summary>
public interface IController
{
    void SetView(IView view);
    IView GetView();
    void OpenView();
    void CloseView();
}
