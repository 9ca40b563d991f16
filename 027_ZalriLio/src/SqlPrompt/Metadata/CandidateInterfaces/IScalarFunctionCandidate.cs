/*
 * A function candidate that is itself a scalar data type with a return type.
 */
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface IScalarFunctionCandidate : IFunctionCandidate, IScalarDataType
	{
		IScalarDataType ReturnType { get; }
	}
}
