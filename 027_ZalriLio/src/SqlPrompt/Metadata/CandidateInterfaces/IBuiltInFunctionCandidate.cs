using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A function built into the server rather than defined in a database.
	/// </summary>
	public interface IBuiltInFunctionCandidate : IFunctionCandidate
	{
	}
}
