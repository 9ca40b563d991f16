using System;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    /// <summary>
    /// A database object candidate with system and user-defined flags, an owning object and a
    /// settable Description. Owner is itself an IDbObject, so owners can chain.
    /// </summary>
    public interface IDbObject : ICandidate, IEquatable<ICandidate>
    {
        bool HasSystemObjectFlag { get; }
        bool IsUserDefinedObject { get; }
        IDbObject Owner { get; }
        string Description { get; set; }
    }
}
