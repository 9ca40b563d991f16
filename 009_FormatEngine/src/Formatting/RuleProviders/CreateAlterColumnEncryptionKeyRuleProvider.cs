/*
 * Registers layout rules for CREATE and ALTER COLUMN ENCRYPTION KEY statements, their key values
 * and each value's parameters. The statement handlers align clauses after the first token and
 * break the statement at the keyword just before the value list: WITH for CREATE, ADD or DROP for
 * ALTER. The value handler aligns each value's parenthesised parameters to the enclosing
 * statement's CREATE or ALTER keyword, which it reads from the rule collector's fragment stack.
 * Each parameter gets a rule for its equals sign.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    class CreateAlterColumnEncryptionKeyRuleProvider : IRuleProvider<CreateColumnEncryptionKeyStatement>,
                                                       IRuleProvider<AlterColumnEncryptionKeyStatement>,
                                                       IRuleProvider<ColumnEncryptionKeyValue>,
                                                       IRuleProvider<ColumnEncryptionKeyValueParameter>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        /// <summary>
        /// All three helper providers are built once here and write into the same rule collector
        /// with the same options.
        /// </summary>
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public CreateAlterColumnEncryptionKeyRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ParenthesisedListRuleProvider = ParenthesisedListRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        public void ProvideFor(CreateColumnEncryptionKeyStatement fragment)
        {
            // Taken up front because the value list below is aligned to CREATE rather than to the
            // WITH it breaks on.
            var createKeyword = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create);

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            // Only CREATE gets the collapse-if-short rule; the WITH is searched among the tokens
            // preceding the value list, so it is the WITH that opens that list.
            m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker()
                   .BreakOn(fragment.ColumnEncryptionKeyValues.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With));

            m_ListRuleProvider.Align(fragment.ColumnEncryptionKeyValues)
                              .To(createKeyword, true);
        }

        public void ProvideFor(AlterColumnEncryptionKeyStatement fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            // The ALTER form has no collapse rule and breaks on whichever of ADD or DROP comes
            // first before the values.
            m_Rules.AddRuleFor(fragment).NewClauseBreaker()
                   .BreakOn(fragment.ColumnEncryptionKeyValues.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.Add, TSqlTokenType.Drop));
        }

        public void ProvideFor(ColumnEncryptionKeyValue fragment)
        {
            // Parent here is the statement that owns this value, so this only works while that
            // statement sits directly above the value on the fragment stack.
            var valuesKeyword = m_Rules.FragmentStack.Parent.GetTokens().FirstTokenOfType(TSqlTokenType.Create, TSqlTokenType.Alter);

            m_ParenthesisedListRuleProvider.Align(fragment.Parameters).To(valuesKeyword, false);
        }

        public void ProvideFor(ColumnEncryptionKeyValueParameter fragment)
        {
            // Each NAME = value style parameter gets the same equals rule as other options.
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }
    }
}
