using System.Collections.Generic;

namespace ElvoTor.Utils.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds the item unless it is null.
        /// </summary>
        public static void AddSafe<T>(this List<T> list, T item)
        {
            if (item != null)
            {
                list.Add(item);
            }
        }
    }
}
