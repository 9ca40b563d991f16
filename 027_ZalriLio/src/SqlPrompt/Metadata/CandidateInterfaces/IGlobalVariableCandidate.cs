namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A server-wide @@ variable.
	/// </summary>
	public interface IGlobalVariableCandidate : ICandidate
	{
	}
}
