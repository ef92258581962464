public static class DisablerExtension
{
    /// <summary>
    /// A disabled item (a banned comment) is banned; null is not.
    /// </summary>
    public static bool IsBaned(this IDisabler disabler)
    {
        return disabler?.IsDisable() ?? false;
    }
}
