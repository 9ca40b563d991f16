/*
 * A scalar-function candidate for CLR functions. It overrides only ObjectType, which still reports
 * plain ScalarFunction.
 */
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	internal class CLRFunctionCandidate : ScalarFunctionCandidate
	{
		public override SqlPromptObjectType ObjectType
		{
			get { return SqlPromptObjectType.ScalarFunction; }
		}

		public CLRFunctionCandidate(int id, string name, ISchemaCandidate schemaCandidate)
			: base(id, name, schemaCandidate)
		{
		}
	}
}
