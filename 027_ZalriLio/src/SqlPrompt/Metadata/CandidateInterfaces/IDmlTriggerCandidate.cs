namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A trigger on a table or view, owned by that table.
	/// </summary>
	public interface IDmlTriggerCandidate : ITriggerCandidate
	{
	}
}
