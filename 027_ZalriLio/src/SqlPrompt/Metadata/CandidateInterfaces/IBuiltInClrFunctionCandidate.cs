/*
 * Describes a built-in CLR function candidate, flagging whether it is static or aggregate.
 */
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface IBuiltInClrFunctionCandidate : IFunctionCandidate
	{
		bool Static { get; }
		bool IsAggregate { get; }
	}
}
