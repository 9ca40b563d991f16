/*
 * Caches a one-argument function per argument, with entries that expire after a fixed timeout read
 * from an injected clock. GetFunction hands out a delegate to CallFunction, which returns a stored
 * value while it is younger than the timeout and otherwise calls the function again and restamps
 * the entry.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Installer.UI.Logic
{
    public class CachedFunctionCall<TIn, TOut>
    {
        public CachedFunctionCall(Func<TIn, TOut> function, TimeSpan timeout, Func<DateTime> getDateTime)
        {
            m_Function = function;
            m_Timeout = timeout;
            m_GetDateTime = getDateTime;

            m_Cache = new Dictionary<TIn, CacheEntry<TOut>>();
        }

        public Func<TIn, TOut> GetFunction()
        {
            return CallFunction;
        }

        private TOut CallFunction(TIn arg)
        {
            if (m_Cache.ContainsKey(arg))
            {
                var cacheEntry = m_Cache[arg];
                // Example with a 2 s timeout and an entry stamped at 10 s: a call at 11.9 s
                // returns the cached value, while at 12 s the difference equals the timeout, is
                // not less, and the function runs again.
                if (m_GetDateTime() - cacheEntry.Timestamp < m_Timeout)
                {
                    return cacheEntry.Value;
                }
            }

            var result = m_Function(arg);
            // The stamp is read after the function returns, so the timeout counts from when the
            // result was obtained; if the function throws, nothing is stored. Expired entries are
            // overwritten here, never removed.
            m_Cache[arg] = new CacheEntry<TOut>(m_GetDateTime(), result);
            return result;
        }

        private class CacheEntry<T>
        {
            public CacheEntry(DateTime timestamp, T value)
            {
                Timestamp = timestamp;
                Value = value;
            }

            public DateTime Timestamp { get; }

            public T Value { get; }
        }

        readonly Dictionary<TIn, CacheEntry<TOut>> m_Cache;
        readonly Func<TIn, TOut> m_Function;
        readonly Func<DateTime> m_GetDateTime;
        readonly TimeSpan m_Timeout;
    }
}
