using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A stored procedure; its parameters are added as they load.
	/// </summary>
	public interface IStoredProcedureCandidate : IAlterCandidate, IParameterHolder
	{
	}
}
