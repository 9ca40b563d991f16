/*
 * Sets the token positions of the options in CREATE TABLE, ALTER TABLE SET and CREATE TYPE AS
 * TABLE statements. All three entry points feed one loop that handles the options in list order
 * and carries the last token of each handled option, so the next option's keyword search starts
 * after it. The option kind then chooses how each span is found: by keyword, by a token range, by
 * a child fragment or by the shared option-start fix-up.
 */
using System.Collections.Generic;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.RuleCollection.Fluent;

namespace Format.Engine.FragmentFixUp
{
    internal class TableOptionFixUp :
        IFragmentFixUp<CreateTableStatement>,
        IFragmentFixUp<AlterTableSetStatement>,
        IFragmentFixUp<CreateTypeTableStatement>
    {
        public void FixUp(CreateTableStatement fragment)
        {
            FixOptions(fragment, fragment.Options);
        }

        public void FixUp(AlterTableSetStatement fragment)
        {
            FixOptions(fragment, fragment.Options);
        }

        public void FixUp(CreateTypeTableStatement fragment)
        {
            FixOptions(fragment, fragment.Options);
        }

        private void FixOptions(TSqlFragment parentFragment, IList<TableOption> options)
        {
            // Null for the first option, so its search covers all of the parent's tokens; in WITH
            // (MEMORY_OPTIMIZED = ON, DURABILITY = SCHEMA_ONLY) the DURABILITY search then starts
            // after the MEMORY_OPTIMIZED option's last token.
            TSqlParserToken lastToken = null;
            foreach (var option in options)
            {
                FixOption(option, parentFragment, lastToken);
                // Read after FixOption, so the span just set is what bounds the next search.
                lastToken = option.GetTokensReversed().FirstTokenOfAnyType;
            }
        }

        private void FixOption(TableOption tableOption, TSqlFragment fragment, TSqlParserToken lastToken)
        {
            switch (tableOption.OptionKind)
            {
                case TableOptionKind.Durability:
                    var token = GetTokenProvider(fragment, lastToken).FirstIdentifierToken("DURABILITY");
                    tableOption.PopulateTokenInformationForOption(fragment, token);
                    break;
                case TableOptionKind.LockEscalation:
                    // Under this kind label the option's class picks the work: each as-cast is
                    // null unless the option has that class, so only a matching block acts.
                    var systemVersioningOption = tableOption as SystemVersioningTableOption;
                    if (systemVersioningOption != null)
                    {
                        var systemVersioningToken = GetTokenProvider(fragment, lastToken).FirstIdentifierToken("SYSTEM_VERSIONING");
                        tableOption.PopulateTokenInformationForOption(fragment, systemVersioningToken);
                        // These settings mean a parenthesised list follows, as in
                        // SYSTEM_VERSIONING = ON (HISTORY_TABLE = dbo.T), so the end moves out to
                        // a right parenthesis.
                        if (systemVersioningOption.HistoryTable != null || systemVersioningOption.ConsistencyCheckEnabled != OptionState.NotSet)
                        {
                            tableOption.ShiftFragmentEndToToken(TSqlTokenType.RightParenthesis);
                        }
                    }
                    var lockEscalationOption = tableOption as LockEscalationTableOption;
                    if (lockEscalationOption != null)
                    {
                        lockEscalationOption.FixUpOptionFragmentStart();
                    }
                    var tableIndexOption = tableOption as TableIndexOption;
                    // A clustered value spans CLUSTERED through the first INDEX after it, so
                    // CLUSTERED COLUMNSTORE INDEX covers all three words; the ?. makes a failed
                    // cast skip both branches.
                    if (tableIndexOption?.Value is TableClusteredIndexType)
                    {
                        var tokenRangeStart = GetTokenProvider(fragment, lastToken).FirstTokenOfType(TSqlTokenType.Clustered);
                        var tokenRangeEnd = fragment.GetTokensAfterToken(tokenRangeStart, false).FirstTokenOfType(TSqlTokenType.Index);
                        tableOption.PopulateTokenInformationFromTokenRange(new TokenRange(tokenRangeStart, tokenRangeEnd));
                    }
                    else if (tableIndexOption?.Value is TableNonClusteredIndexType)
                    {
                        tableOption.PopulateTokenInformationFromFragment(tableIndexOption.Value);
                    }
                    break;
                default:
                    tableOption.FixUpOptionFragmentStart();
                    break;
            }
        }

        private static IFluentTokenProvider GetTokenProvider(TSqlFragment fragment, TSqlParserToken lastToken)
        {
            if (lastToken == null)
            {
                return fragment.GetTokens();
            }
            else
            {
                return fragment.GetTokensAfterToken(lastToken, true);
            }
        }
    }
}
