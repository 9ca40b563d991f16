using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A rule bound to columns or types.
	/// </summary>
	public interface IRuleCandidate : IDbObject, IQualifiableCandidate
	{
	}
}
