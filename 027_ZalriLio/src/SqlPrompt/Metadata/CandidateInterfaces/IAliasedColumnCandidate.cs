namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A column named by an alias; InnerObject is the column the alias names.
	/// </summary>
	public interface IAliasedColumnCandidate : IScriptedColumnCandidate
	{
	}
}
