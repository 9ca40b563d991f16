using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// An index of a table or view; it is qualified with its table.
	/// </summary>
	public interface IIndexCandidate : IDbObject, IQualifiableCandidate
	{
	}
}
