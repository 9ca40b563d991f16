using System.Runtime.CompilerServices;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Collections
{
    /// <summary>
    /// A set of objects, by reference, that does not keep them alive: a collected object drops out.
    /// Not thread-safe for check-and-add; callers lock.
    /// </summary>
    public class WeakSet<T> where T : class
    {
        private readonly ConditionalWeakTable<T, object> m_Items = new ConditionalWeakTable<T, object>();

        /// <summary>
        /// Adds the item unless it is already in; true when it was added.
        /// </summary>
        public bool AddIfNotExists(T item)
        {
            object marker;
            if (m_Items.TryGetValue(item, out marker))
                return false;
            m_Items.Add(item, item);
            return true;
        }
    }
}
