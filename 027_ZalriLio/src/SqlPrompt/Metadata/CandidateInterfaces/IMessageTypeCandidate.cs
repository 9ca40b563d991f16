using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A Service Broker message type of a database.
	/// </summary>
	public interface IMessageTypeCandidate : IDbObject, IQualifiableCandidate
	{
	}
}
