/*
 * A SQLCMD variable candidate with its value and declaration start and end indexes.
 */
namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface ISqlCmdVariableCandidate : ICandidate
	{
		string VariableName { get; }
		string Value { get; }
		int DeclarationStartIndex { get; }
		int DeclarationEndIndex { get; }
	}
}
