using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A function that returns a table: it has parameters and columns.
	/// </summary>
	public interface ITableValuedFunctionCandidate : IFunctionCandidate, ITableDataType
	{
	}
}
