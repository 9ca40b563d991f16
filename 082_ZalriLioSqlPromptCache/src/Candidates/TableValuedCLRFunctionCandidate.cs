/*
 * Treats a CLR table-valued function as an ordinary table-valued function. It inherits all
 * behaviour from TableValuedFunctionCandidate and fixes the object type to TableValuedFunction.
 */
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    internal class TableValuedCLRFunctionCandidate : TableValuedFunctionCandidate
    {
        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.TableValuedFunction; }
        }

        public TableValuedCLRFunctionCandidate(int id, string name, ISchemaCandidate schemaCandidate)
            : base(id, name, schemaCandidate)
        {
        }
    }
}
