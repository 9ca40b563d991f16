namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A word of the language rather than a database object; it is completed as written.
	/// </summary>
	public interface IKeywordCandidate : ICandidate
	{
	}
}
