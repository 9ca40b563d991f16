using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A default: a bound default object or a column's default constraint.
	/// </summary>
	public interface IDefaultCandidate : IDbObject
	{
	}
}
