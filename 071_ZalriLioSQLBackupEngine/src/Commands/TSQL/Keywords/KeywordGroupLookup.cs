using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Keywords
{
    internal class KeywordGroupLookup
    {
        private readonly IDictionary<string, KeywordGroup> m_MapKeywordToKeywordGroup;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="keywordGroups">The keyword group hierarchy to record.</param>
        public KeywordGroupLookup(IEnumerable<KeywordGroup> keywordGroups)
        {
            // The map is built eagerly from every keyword of every group. Keys are compared with
            // the default ordinal, case-sensitive string comparer.
            m_MapKeywordToKeywordGroup = new Dictionary<string, KeywordGroup>();
            foreach (var keywordGroup in keywordGroups) {
                foreach (var keyword in keywordGroup.Keywords) {
                    // Add throws ArgumentException when a keyword is already present, so a keyword
                    // listed in two groups fails construction.
                    m_MapKeywordToKeywordGroup.Add(keyword, keywordGroup);
                }
            }
        }

        /// <summary>
        /// A map from keywords to the groups to which they belong.
        /// </summary>
        public IDictionary<string, KeywordGroup> MapKeywordToKeywordGroup
        {
            // This returns the live dictionary, so callers could change it after construction.
            get { return m_MapKeywordToKeywordGroup; }
        }
    }
}
