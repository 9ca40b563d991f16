using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A statistics object of a table or view; it is qualified with its table.
	/// </summary>
	public interface IStatisticCandidate : IDbObject, IQualifiableCandidate
	{
	}
}
