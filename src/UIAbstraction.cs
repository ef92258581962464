using UnityEngine;

/// <summary>
/// Base of every panel: Awake initializes once, Start runs Setup once and then
/// AutoRunWhenSceneStart. Open, Close and Hide make sure setup ran before calling their hooks.
/// </summary>
public abstract class UIAbstraction : MonoBehaviour
{
    public enum State
    {
        Open,
        Hide,
        Close
    }

    bool _isInitialized;
    bool _isSetup;

    void Awake()
    {
        Initialize();
    }

    void Start()
    {
        Setup();
        AutoRunWhenSceneStart();
    }

    void Initialize()
    {
        if (_isInitialized)
            return;
        _isInitialized = true;
        OnInitialize();
    }

    /// <summary>
    /// Runs OnSetup once; also initializes first, so it can be called from a subclass's own Awake.
    /// </summary>
    public void Setup()
    {
        Initialize();
        if (_isSetup)
            return;
        _isSetup = true;
        OnSetup();
    }

    public void Open()
    {
        Setup();
        OnOpen();
    }

    public void Close()
    {
        Setup();
        OnClose();
    }

    public void Hide()
    {
        Setup();
        OnHide();
    }

    /// <summary>
    /// By default an active object counts as open and an inactive one as closed.
    /// </summary>
    public virtual State GetState()
    {
        return gameObject.activeInHierarchy ? State.Open : State.Close;
    }

    protected virtual void OnInitialize()
    {
    }

    protected virtual void OnSetup()
    {
    }

    protected virtual void AutoRunWhenSceneStart()
    {
    }

    protected virtual void OnOpen()
    {
    }

    protected virtual void OnClose()
    {
    }

    protected virtual void OnHide()
    {
    }
}
