using System.Threading;
using ZalriLio.Util;

namespace ZalriLio.SqlPrompt.Engine.Utils
{
    public static class InterlockedUtils
    {
        /// <summary>
        /// Atomically applies the provided map to the specified value.
        /// </summary>
        public static void Update(ref int value, Map<int> map)
        {
            // This is a compare-and-swap retry loop. If another thread changed the value between
            // the read and the swap, the map runs again on the fresh value, so the map may run
            // more than once and must have no side effects.
            while (true)
            {
                int oldValue = value;
                int newValue = map(oldValue);
                if (Interlocked.CompareExchange(ref value, newValue, oldValue) == oldValue) return;
            }
        }

        /// <summary>
        /// Atomically applies the provided map to the specified value.
        /// </summary>
        public static void Update<T>(ref T value, Map<T> map) where T : class
        {
            while (true)
            {
                T oldValue = value;
                T newValue = map(oldValue);
                // The swap succeeds only if the field still holds the same reference that was
                // read. Equal but distinct objects do not count.
                if (Interlocked.CompareExchange(ref value, newValue, oldValue) == oldValue) return;
            }
        }
    }
}
