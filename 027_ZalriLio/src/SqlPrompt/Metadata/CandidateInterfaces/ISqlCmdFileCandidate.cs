/*
 * A candidate for a SQLCMD script file, carrying its path.
 */
namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface ISqlCmdFileCandidate : ICandidate
	{
		string ScriptPath { get; }
	}
}
