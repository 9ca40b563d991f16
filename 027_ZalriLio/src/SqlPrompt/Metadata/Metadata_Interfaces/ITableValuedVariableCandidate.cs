/*
 * A variable candidate whose table-valued type is settable, so the type can be assigned after the
 * variable exists.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    public interface ITableValuedVariableCandidate : IVariableCandidate, ICandidate, IEquatable<ICandidate>
    {
        ITableValuedDataTypeCandidate VariableType { get; set; }
    }
}
