using System.Collections.Generic;

namespace GlobalIndex.Library.Util
{
    public static class GlobalIndexCollectionExtensions
    {
        /// <summary>
        /// True when the collection is null or holds no items.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this ICollection<T> p_collection)
        {
            return p_collection == null || p_collection.Count == 0;
        }
    }
}
