/*
 * Supplies the columns a wildcard stands for, plus IsSafeToExpand to check before expanding it.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    public interface IWildcardExpansion
    {
        IEnumerable<IColumnCandidate> GetColumns();
        bool IsSafeToExpand { get; }
    }
}
