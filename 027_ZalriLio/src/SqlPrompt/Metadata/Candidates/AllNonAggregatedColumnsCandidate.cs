/*
 * Groups a set of column candidates under the fixed display name "All non-aggregated columns" and
 * reports its own object type; completion comes unchanged from ColumnGroupCandidate.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public class AllNonAggregatedColumnsCandidate : ColumnGroupCandidate
    {
        public const string CandidateName = "All non-aggregated columns";

        public AllNonAggregatedColumnsCandidate(IEnumerable<IColumnCandidate> columns)
            : base(columns, CandidateName)
        {
        }

        public override SqlPromptObjectType ObjectType => SqlPromptObjectType.AllNonAggregatedColumns;
    }
}
