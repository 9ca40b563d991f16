/*
 * Adds an integer rank value to a completion candidate.
 */
namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface ICandidateWithRank : ICandidate
	{
		int CandidateRank { get; }
	}
}
