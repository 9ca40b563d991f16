using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A database role or a server role.
	/// </summary>
	public interface IRoleCandidate : IDbObject
	{
	}
}
