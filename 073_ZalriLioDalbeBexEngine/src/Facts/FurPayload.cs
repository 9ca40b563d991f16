using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace ZalriLio.DalbeBex.Engine.Facts
{
    /// <summary>
    /// The properties of one usage event, kept as strings; numbers are written in the invariant
    /// culture. Keys are unique: adding one twice throws ArgumentException.
    /// </summary>
    public class FurPayload : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> m_Dictionary = new Dictionary<string, string>();

        public IDictionary<string, string> ToDictionary()
        {
            return new Dictionary<string, string>(m_Dictionary);
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return m_Dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(string propertyName, string propertyValue)
        {
            m_Dictionary.Add(propertyName, propertyValue);
        }

        public void Add(string propertyName, long? propertyValue)
        {
            m_Dictionary.Add(propertyName, propertyValue?.ToString(CultureInfo.InvariantCulture));
        }
    }
}
