using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A Service Broker route of a database.
	/// </summary>
	public interface IRouteCandidate : IDbObject, IQualifiableCandidate
	{
	}
}
