using System;
using System.Collections.Generic;

namespace ZalriLio.SharedSSMS.Util
{
    /// <summary>
    /// Calls a function once per distinct argument and hands back the stored result afterwards.
    /// </summary>
    public class Memoizer<TKey, TValue>
    {
        private readonly Func<TKey, TValue> m_Function;
        private readonly Dictionary<TKey, TValue> m_Results = new Dictionary<TKey, TValue>();

        public Memoizer(Func<TKey, TValue> function)
        {
            m_Function = function;
        }

        public TValue Get(TKey key)
        {
            lock (m_Results)
            {
                TValue value;
                if (!m_Results.TryGetValue(key, out value))
                {
                    value = m_Function(key);
                    m_Results.Add(key, value);
                }
                return value;
            }
        }
    }
}
