using UnityEngine;

/// <summary>
/// Scene component reachable through Instance; Awake sets it and calls OnInitialize. Classes with
/// their own Awake set Instance themselves.
/// </summary>
public abstract class UniqueMonoBehaviour<T> : MonoBehaviour where T : UniqueMonoBehaviour<T>
{
    protected static T _instance;

    public static T Instance
    {
        get { return _instance; }
        protected set { _instance = value; }
    }

    void Awake()
    {
        _instance = (T)this;
        OnInitialize();
    }

    protected virtual void OnInitialize()
    {
    }
}
