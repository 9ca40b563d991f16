/*
 * Describes a column computed from an expression, with aggregate, windowed and column-reference
 * flags and a token range.
 */
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface IComputedColumnCandidate : IColumnCandidate, ICandidateWithTokenRange
	{
		bool IsAggregated { get; }
		bool HasColumnsInExpression { get; }
		bool IsWindowed { get; }
	}
}
