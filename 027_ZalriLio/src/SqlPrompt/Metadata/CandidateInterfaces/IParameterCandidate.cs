/*
 * Describes a routine parameter candidate with its output flag, settable order, default text, data
 * type, scalar size and its own candidate list.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface IParameterCandidate : IDataType, IDbObject
	{
		bool IsOutputParameter { get; }
		int ParameterOrder { get; set; }
		string Default { get; }
		IDataType DataType { get; }
		bool Parametrizable { get; }
		IEnumerable<ICandidate> ParameterCandidates { get; }
		IScalarDataTypeSize ScalarDataTypeSize { get; }
	}
}
