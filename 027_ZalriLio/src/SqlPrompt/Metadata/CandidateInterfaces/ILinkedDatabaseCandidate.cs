/*
 * A database candidate reached through a linked server, which it exposes.
 */
namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface ILinkedDatabaseCandidate : IDatabaseCandidate
	{
		ILinkedServerCandidate LinkedServerCandidate { get; }
	}
}
