/*
 * Carries two source control revisions and a comparison kind as event data. All three values are
 * fixed in the constructor and exposed through read-only properties, so handlers see exactly what
 * the raiser passed. The constructor accepts only Schema or Data as the comparison kind.
 */
using System;
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    class CompareRevisionsEventArgs : EventArgs
    {
        private readonly SourceControlRevision m_SourceRevision;
        private readonly SourceControlRevision m_TargetRevision;
        private readonly ShowHistoryForm.RevertType m_ComparisonType;

        public CompareRevisionsEventArgs(SourceControlRevision sourceRevision, SourceControlRevision targetRevision, ShowHistoryForm.RevertType comparisonType)
        {
            // Both revisions are stored as given, with no null check, so a null revision reaches
            // handlers unchanged.
            m_SourceRevision = sourceRevision;
            m_TargetRevision = targetRevision;

            // Only the schema and data comparisons are accepted; any other value
            // throws here, so code reading ComparisonType never needs a fallback case.
            switch (comparisonType)
            {
                case ShowHistoryForm.RevertType.Schema:
                case ShowHistoryForm.RevertType.Data:
                    m_ComparisonType = comparisonType;
                    break;
                default:
                    // The exception carries the rejected value as its actual value, under the
                    // constructor's parameter name "comparisonType".
                    throw new ArgumentOutOfRangeException("comparisonType", comparisonType, "Unexpected comparison type value");
            }
        }

        public SourceControlRevision SourceRevision
        {
            get { return m_SourceRevision; }
        }

        public SourceControlRevision TargetRevision
        {
            get { return m_TargetRevision; }
        }

        public ShowHistoryForm.RevertType ComparisonType
        {
            get { return m_ComparisonType; }
        }
    }
}
