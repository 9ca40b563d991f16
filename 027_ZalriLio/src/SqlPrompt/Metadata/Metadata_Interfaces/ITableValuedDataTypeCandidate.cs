/*
 * A database object that is also a table data type, with the schema it belongs to.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    public interface ITableValuedDataTypeCandidate : IDbObject, ICandidate, IEquatable<ICandidate>, ITableDataType
    {
        ISchemaCandidate Schema { get; }
    }
}
