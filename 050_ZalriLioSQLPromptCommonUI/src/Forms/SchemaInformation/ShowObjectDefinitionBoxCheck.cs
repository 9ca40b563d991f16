/*
 * Decides whether a candidate has enough detail to show a definition. In the candidate list that
 * means a creation script, a table type with columns, or at least one parameter. Tooltips also
 * accept plain columns whose owner is not a table-valued function, a variable or a linked-server
 * object.
 */
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using System.Linq;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.SchemaInformation
{
    public static class ShowObjectDefinitionBoxCheck
    {
        public static bool HaveInformationForInCandidateList(ICandidate candidate)
        {
            // A candidate that isn't an IParameterHolder gives null, and null > 0 is false.
            return candidate is ICandidateWithCreateScript
                || (candidate is ITableDataType tdt && tdt.Columns.Any())
                || (candidate as IParameterHolder)?.Parameters.Count > 0;
        }

        public static bool HaveInformationForInTooltip(ICandidate candidate)
        {
            return IsSupportedColumnCandidate(candidate)
                || HaveInformationForInCandidateList(candidate);
        }

        private static bool IsSupportedColumnCandidate(ICandidate candidate)
        {
            // Scripted columns are unwrapped to their innermost column; the last test in the
            // return still rejects a result that is itself scripted.
            var columnCandidate = candidate is IScriptedColumnCandidate ? ((IScriptedColumnCandidate)candidate).GetInnerMostColumn() : candidate as IColumnCandidate;
            if (columnCandidate == null)
                return false;

            if (!columnCandidate.HasOwner)
                return false;        

            // A column needs an owner, and that owner must not be a table-valued function, a local
            // or command variable, or a linked-server object; system columns are excluded too.
            return !IsOwnerTableValuedFunctionOrVariable(columnCandidate.OwnerCandidate) 
                && !IsLinkedServerCandidate(columnCandidate.OwnerCandidate) 
                && !columnCandidate.HasSystemObjectFlag
                && !(columnCandidate is ZalriLio.SqlPrompt.Metadata.CandidateInterfaces.IScriptedColumnCandidate);
        }

        private static bool IsOwnerTableValuedFunctionOrVariable(ICandidate candidate)
        {
            switch (candidate.ObjectType)
            {
                case SqlPromptObjectType.MultiTableFunction:
                case SqlPromptObjectType.LocalVariable:
                case SqlPromptObjectType.InlineTableFunction:
                case SqlPromptObjectType.CommandVariable:
                    return true;
                default:
                    return false;
            }
        }

        private static bool IsLinkedServerCandidate(ICandidate tableCandidate)
        {
            if (tableCandidate.HasOwner)
            {
                var database = tableCandidate.OwnerCandidate;
                if (database.HasOwner)
                {
                    // This is two owner levels above the column's owner. It counts as linked only
                    // when that candidate is an IDatabaseCandidate whose IsDatabaseOnServer is
                    // false.
                    var server = database.OwnerCandidate as IDatabaseCandidate;
                    return server != null && !server.IsDatabaseOnServer;
                }
            }
            return false;
        }
    }
}
