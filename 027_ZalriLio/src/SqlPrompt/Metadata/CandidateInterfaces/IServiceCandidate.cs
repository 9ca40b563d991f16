using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A Service Broker service of a database.
	/// </summary>
	public interface IServiceCandidate : IDbObject, IQualifiableCandidate
	{
	}
}
