/*
 * Declares a schema whose owned objects are grouped by object type.
 */
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public interface ISchemaCandidate : IDbObject
    {
        ICandidateMultiType<IDbObject> Candidates { get; }
    }
}
