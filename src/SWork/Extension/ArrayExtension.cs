using System;

namespace SWork.Extension
{
    public static class ArrayExtension
    {
        /// <summary>
        /// The item after the first one that matches, wrapping to the start; the first item when none
        /// matches, default when empty.
        /// </summary>
        public static T GetNext<T>(this T[] items, Func<T, bool> match)
        {
            if (items == null || items.Length == 0)
                return default;

            int index = Array.FindIndex(items, obj => match(obj));
            return items[(index + 1) % items.Length];
        }
    }
}
