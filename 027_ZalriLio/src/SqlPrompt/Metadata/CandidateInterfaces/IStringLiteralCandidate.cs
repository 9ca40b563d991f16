/*
 * A string literal candidate that carries a description alongside its name.
 */
namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface IStringLiteralCandidate : ICandidate
	{
		string Description { get; }
	}
}
