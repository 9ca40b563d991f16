namespace ZalriLio.Shared.Utils.Collections
{
    /// <summary>
    /// AddIfNotExists as the Oracle code calls it on a Set (the set itself has only Add).
    /// </summary>
    public static class SetExtensions
    {
        /// <summary>
        /// Adds the item unless the set already holds it; true when it was added.
        /// </summary>
        public static bool AddIfNotExists<T>(this ISet<T> set, T item)
        {
            if (set.Contains(item))
                return false;
            set.Add(item);
            return true;
        }
    }
}
