/// <summary>
/// Plain (non-component) singleton, created on first access of Instance.
/// </summary>
public abstract class UniqueBaseSystem<T> where T : UniqueBaseSystem<T>, new()
{
    static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }
}
