namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// Candidate for an aliased computed column e.g. 
	/// 
	/// select 1 as Foo
	/// </summary>
	public interface IAliasedComputedColumnCandidate
	{
		/// <summary>
		/// The computed column that the alias names.
		/// </summary>
		IComputedColumnCandidate ComputedColumn { get; }
	}
}
