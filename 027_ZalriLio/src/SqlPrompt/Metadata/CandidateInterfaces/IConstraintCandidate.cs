using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A check, unique, default or primary key constraint of a table.
	/// </summary>
	public interface IConstraintCandidate : IDbObject
	{
	}
}
