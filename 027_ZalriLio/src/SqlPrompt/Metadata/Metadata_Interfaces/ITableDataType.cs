/*
 * A data type whose columns can be enumerated and added one at a time through AddColumn.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    public interface ITableDataType : IDataType
    {
        IEnumerable<IColumnCandidate> Columns { get; }
        void AddColumn(IColumnCandidate columnCandidate);
    }
}
