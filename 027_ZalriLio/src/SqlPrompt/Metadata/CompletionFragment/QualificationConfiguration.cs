/*
 * Immutable bundle of the settings used when qualifying a name: a tree node, whether that node's
 * own qualification is ignored, a default database, and whether the target is a column. Values are
 * stored as given with no checks, so any reference may be null.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.CompletionFragment
{
    public class QualificationConfiguration
    {
        private readonly IBasicTreeNode m_Node;
        private readonly bool m_IgnoreNodeQualification;
        private readonly bool m_QualifyingColumn;
        private readonly IDatabaseCandidate m_DefaultDatabase;

        /// <summary>
        /// Forwards with a null default database and qualifyingColumn set to false, so
        /// DefaultDatabase reads null for objects built this way.
        /// </summary>
        [System.Obsolete("Need to specify default database")]
        public QualificationConfiguration(IBasicTreeNode node, bool ignoreNodeQualification) : this(node, ignoreNodeQualification, null, false)
        {}

        public QualificationConfiguration(IBasicTreeNode node, bool ignoreNodeQualification, IDatabaseCandidate defaultDatabase, bool qualifyingColumn)
        {
            m_DefaultDatabase = defaultDatabase;
            m_Node = node;
            m_IgnoreNodeQualification = ignoreNodeQualification;
            m_QualifyingColumn = qualifyingColumn;
        }

        public IDatabaseCandidate DefaultDatabase { get { return m_DefaultDatabase; } }

        public IBasicTreeNode Node
        {
            get { return m_Node; }
        }

        public bool IgnoreNodeQualification
        {
            get { return m_IgnoreNodeQualification; }
        }

        public bool QualifyingColumn
        {
            get { return m_QualifyingColumn; }
        }
    }
}
