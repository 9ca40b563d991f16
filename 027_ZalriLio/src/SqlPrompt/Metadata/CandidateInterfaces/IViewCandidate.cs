using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A view; its columns are added as they load.
	/// </summary>
	public interface IViewCandidate : IAlterCandidate, ITableDataType
	{
	}
}
