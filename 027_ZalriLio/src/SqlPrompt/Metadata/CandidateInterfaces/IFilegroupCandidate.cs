namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A filegroup of a database.
	/// </summary>
	public interface IFilegroupCandidate : ICandidate
	{
	}
}
