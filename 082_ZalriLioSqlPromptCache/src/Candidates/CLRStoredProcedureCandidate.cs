/*
 * A stored-procedure candidate for CLR procedures. It passes id, name, schema and system flag to
 * the base and reports plain StoredProcedure.
 */
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	internal class CLRStoredProcedureCandidate : StoredProcedureCandidate
	{
		public override SqlPromptObjectType ObjectType
		{
			get { return SqlPromptObjectType.StoredProcedure; }
		}

		public CLRStoredProcedureCandidate(int id, string name, ISchemaCandidate schemaCandidate, bool systemFlag)
			: base(id, name, schemaCandidate, systemFlag)
		{
		}
	}
}
