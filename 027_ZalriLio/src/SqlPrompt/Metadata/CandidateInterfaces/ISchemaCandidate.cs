/*
 * Describes a schema candidate with its owning database and an untyped collection of its objects.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface ISchemaCandidate : IDbObject
	{
		IDatabaseCandidate DatabaseOwner { get; }
		ICandidateCollection Candidates { get; }
	}
}
