namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// A scalar function that aggregates over rows.
	/// </summary>
	public interface IAggregateFunctionCandidate : IScalarFunctionCandidate
	{
	}
}
