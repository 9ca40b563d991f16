/*
 * Wraps a dictionary from an integer ID to a difference; Add throws when an ID is already present,
 * so callers check ContainsID first.
 */
using System.Collections.Generic;
using ZalriLio.Shared.ComparisonInterfaces;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation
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
            m_Dictionary.Add(id, difference);
        }

        public bool TryGetDifference(int id, out Difference difference)
        {
            return m_Dictionary.TryGetValue(id, out difference);
        }
    }
}
