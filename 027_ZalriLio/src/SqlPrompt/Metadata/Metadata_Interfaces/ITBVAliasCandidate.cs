/*
 * An alias candidate that names the aliased object. Its inner table type is settable, so it can be
 * filled in later.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    public interface ITBVAliasCandidate : IEquatable<ICandidate>, ICandidate
    {
        ITableDataType InnerTable { get; set; }
        string NameOfAliasedObject { get; }
    }
}
