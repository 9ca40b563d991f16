/*
 * A candidate that names another candidate to qualify it with.
 */
namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface IQualifiableCandidate : ICandidate
	{
		ICandidate CandidateToQualifyWith { get; }
	}
}
