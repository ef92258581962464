using System.Collections.Generic;

public static class ListExtension
{
    /// <summary>
    /// The item at index, or default when the list is null or the index is out of range.
    /// </summary>
    public static T GetIndex<T>(this IList<T> list, int index)
    {
        if (list == null || index < 0 || index >= list.Count)
            return default;

        return list[index];
    }
}
