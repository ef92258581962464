public static class StringHelper
{
    /// <summary>
    /// The text itself, or an empty string for null.
    /// </summary>
    public static string SafeNull(this string text)
    {
        return text ?? string.Empty;
    }
}
