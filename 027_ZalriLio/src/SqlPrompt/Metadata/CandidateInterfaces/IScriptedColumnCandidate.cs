/*
 * A column candidate wrapping an inner column, possibly with an overriding name.
 */
namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface IScriptedColumnCandidate : IColumnCandidate
	{
		IColumnCandidate InnerObject { get; }
		bool HasNameOverride { get; }
	}
}
