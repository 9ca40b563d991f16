namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A server login.
	/// </summary>
	public interface ILoginCandidate : ICandidate
	{
	}
}
