using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Keywords
{
    /// <summary>
    /// A set of keywords that share one repetition rule. The same instance is stored as the value
    /// for every keyword it contains, so group membership can be tested by reference.
    /// </summary>
    internal class KeywordGroup
    {
        private readonly IEnumerable<string> m_Keywords;
        private readonly bool m_SingleUseOnly;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="singleUseOnly">Whether a token from this group can appear more than once in a given option set (other tokens
        /// from the same group can still appear as well).</param>
        /// <param name="keywords">The keywords in the group.</param>
        public KeywordGroup(bool singleUseOnly, IEnumerable<string> keywords)
        {
            m_SingleUseOnly = singleUseOnly;
            // The keyword sequence is stored without copying. It is enumerated again each time
            // KeywordGroupLookup is built from it.
            m_Keywords = keywords;
        }

        /// <summary>
        /// Whether a token from this group can appear more than once in a given option set (other tokens
        /// from the same group can still appear as well).
        /// </summary>
        public bool SingleUseOnly
        {
            get { return m_SingleUseOnly; }
        }

        /// <summary>
        /// The keywords in the group.
        /// </summary>
        public IEnumerable<string> Keywords
        {
            get { return m_Keywords; }
        }
    }
}
