using System;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    /// <summary>
    /// Abstracts the various different string representations of a guid.
    /// </summary>
    internal class VisualStudioStyleGuid
    {
        readonly string m_Guid;

        VisualStudioStyleGuid(Guid guid)
        {
            m_Guid = ToString(guid);
        }

        /// <summary>
        /// Wraps the guid's default hyphenated form in braces, for example
        /// {00000000-0000-0000-0000-000000000000}, which is the form the command lookup by string
        /// is given.
        /// </summary>
        public static string ToString(Guid guid)
        {
            const string start = "{";
            return start + guid + "}";
        }

        public override string ToString()
        {
            return m_Guid;
        }
    }
}
