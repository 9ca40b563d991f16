/*
 * A synonym candidate with a base name, a settable object type, and an owner lookup that can force
 * loading.
 */
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface ISynonymCandidate : IDbObject
	{
		string BaseName { get; }

		SqlPromptObjectType SynonymType { get; set; }

		ICandidate GetOwnerCandidate(bool forceLoadCandidate);
	}
}
