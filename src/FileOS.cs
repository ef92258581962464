/// <summary>
/// Device file paths as loadable URLs.
/// </summary>
public static class FileOS
{
    /// <summary>
    /// The prefix that turns a device path into a URL the loaders accept.
    /// </summary>
    public static string GetDevicePrefixKeyword()
    {
        return "file://";
    }
}
