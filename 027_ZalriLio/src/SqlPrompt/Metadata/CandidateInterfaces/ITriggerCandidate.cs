using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A DML trigger of a table or view, or a DDL trigger of a database.
	/// </summary>
	public interface ITriggerCandidate : IAlterCandidate
	{
	}
}
