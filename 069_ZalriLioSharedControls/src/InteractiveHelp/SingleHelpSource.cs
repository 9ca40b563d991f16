/*
 * Serves exactly one value under exactly one ID. When no ID is given, a fresh GUID string is
 * generated, so callers must read HelpID to look the value up.
 */
using System;

namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    class SingleHelpSource<T> : IHelpSource
    {
        private readonly string m_HelpID;
        private readonly T m_Value;
        public SingleHelpSource(string helpID, T value)
        {
            m_HelpID = helpID;
            m_Value = value;
        }
        public SingleHelpSource(T value)
            : this(Guid.NewGuid().ToString(), value)
        {
        }

        public string HelpID
        {
            get { return m_HelpID; }
        }

        public T Value
        {
            get { return m_Value; }
        }

        public U GetObject<U>(string id)
        {
            // Requires the requested type to be exactly T; a base type or interface of T does not
            // match.
            if (typeof(U) == typeof(T) && id == m_HelpID)
                return (U)(object)m_Value;
            return default(U);
        }
    }
}
