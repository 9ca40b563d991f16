namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A variable declared in the script.
	/// </summary>
	public interface IVariableCandidate : ICandidate
	{
	}
}
