using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A Service Broker contract of a database.
	/// </summary>
	public interface IContractCandidate : IDbObject, IQualifiableCandidate
	{
	}
}
