/*
 * Wraps a dictionary from integer ID to Difference. Add throws on an ID that is already present,
 * so callers can check ContainsID first or look up with TryGetDifference.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
    class DifferencesByID
    {
        private readonly Dictionary<int, Difference> m_Dictionary = new Dictionary<int, Difference>();

        public bool ContainsID(int id)
        {
            return m_Dictionary.ContainsKey(id);
        }

        public void Add(int id, Difference difference)
        {
            m_Dictionary.Add(id,difference);
        }

        public bool TryGetDifference(int id, out Difference difference)
        {
            return m_Dictionary.TryGetValue(id, out difference);
        }
    }
}
