namespace ZentaDex.UI
{
    /// <summary>
    /// One entry of the list DropdownListContent.Show takes.
    /// </summary>
    public class DropdownItemData
    {
    }
}
