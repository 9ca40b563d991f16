/*
 * Extends the end of three ALTER TABLE statement fragments to cover tokens that lie past the
 * parsed end. The tokens are a block comment after an added masking function, the SYSTEM_TIME
 * keyword after a dropped period, and the end of a system-time period definition. Each FixUp works
 * on its own and returns early when its case does not apply.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.FragmentFixUp
{
    internal class AlterTableFragmentFixUp : IFragmentFixUp<AlterTableAlterColumnStatement>,
                                             IFragmentFixUp<AlterTableDropTableElementStatement>,
                                             IFragmentFixUp<AlterTableAddTableElementStatement>
    {
        public void FixUp(AlterTableAlterColumnStatement fragment)
        {
            if (fragment.AlterTableAlterColumnOption != AlterTableAlterColumnOption.AddMaskingFunction)
            {
                return;
            }

            // This is the first token after the masking function, whatever its type. Only a
            // multiline comment there is pulled into the statement.
            var token = fragment.MaskingFunction.GetTokensAfterFragment().FirstTokenOfAnyType;
            if (token.IsOfType(TSqlTokenType.MultilineComment))
            {
                FragmentHelpers.ShiftFragmentEndToToken(fragment, token);
            }
        }

        public void FixUp(AlterTableDropTableElementStatement fragment)
        {
            // GetTokensReversed reads from the end of the statement, so this is the statement's
            // last token.
            var lastToken = fragment.GetTokensReversed().FirstTokenOfAnyType;
            if (lastToken.IsOfType(TSqlTokenType.Comma))
            {
                return;
            }

            // Only the final dropped element decides whether the end moves to SYSTEM_TIME.
            var lastTableElement = fragment.AlterTableDropTableElements.Last();

            if (lastTableElement.TableElementType == TableElementType.Period)
            {
                FragmentHelpers.ShiftFragmentEndToToken(fragment, "SYSTEM_TIME");
            }
        }

        public void FixUp(AlterTableAddTableElementStatement fragment)
        {
            var systemTimePeriod = fragment.Definition?.SystemTimePeriod;
            if (systemTimePeriod == null)
            {
                return;
            }

            // The period definition is fixed up first so that its LastTokenIndex is final before
            // it is compared with the statement's end.
            var systemTimePeriodDefinitionFixUp = new SystemTimePeriodDefinitionFixUp();
            systemTimePeriodDefinitionFixUp.FixUp(systemTimePeriod);

            // The end only grows: it moves only when the period reaches past the statement.
            if (fragment.LastTokenIndex < systemTimePeriod.LastTokenIndex)
            {
                var token = fragment.ScriptTokenStream[systemTimePeriod.LastTokenIndex];
                FragmentHelpers.ShiftFragmentEndToToken(fragment, token);
            }
        }
    }
}
