/// <summary>
/// Lazy singleton controller bound to one view; the first access creates it and registers it in
/// CoreController.AllController.
/// </summary>
public abstract class ControllerBase<T> : IController where T : ControllerBase<T>, new()
{
    static T _controller;

    public static T Controller
    {
        get
        {
            if (_controller == null)
            {
                _controller = new T();
                CoreController.AllController.Add(_controller);
            }
            return _controller;
        }
    }

    IView _view;

    public virtual void SetView(IView view)
    {
        _view = view;
    }

    public IView GetView()
    {
        return _view;
    }

    public virtual void OpenView()
    {
        _view?.Open();
    }

    public virtual void CloseView()
    {
        _view?.Close();
    }
}
