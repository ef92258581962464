namespace SWork.UnityUtility
{
    /// <summary>
    /// A component that refreshes what it shows, e.g. once a late texture has arrived.
    /// </summary>
    public interface IReload
    {
        void Reload();
    }
}
