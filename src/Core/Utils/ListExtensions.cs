using System.Collections.Generic;

namespace Core.Utils
{
    public static class ListExtensions
    {
        /// <summary>
        /// Wraps an index into the list's range: with 3 items, 3 gives 0 and -1 gives 2.
        /// </summary>
        public static int WrapIndex<T>(this List<T> list, int index)
        {
            return ((index % list.Count) + list.Count) % list.Count;
        }
    }
}
