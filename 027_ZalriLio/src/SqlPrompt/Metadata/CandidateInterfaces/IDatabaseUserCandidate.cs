using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A user of a database.
	/// </summary>
	public interface IDatabaseUserCandidate : IDbObject
	{
	}
}
