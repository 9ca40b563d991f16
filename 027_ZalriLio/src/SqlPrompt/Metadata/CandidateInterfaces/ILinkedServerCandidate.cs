/*
 * Describes a linked server candidate holding a collection of its database candidates.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface ILinkedServerCandidate : IDbObject
	{
		ICandidateCollection<IDatabaseCandidate> Candidates { get; }
	}
}
