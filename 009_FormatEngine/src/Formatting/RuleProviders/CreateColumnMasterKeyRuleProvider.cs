/*
 * Produces layout rules for CREATE COLUMN MASTER KEY statements and adds equals rules for column
 * master key parameters and OPEN MASTER KEY statements. The create handler finds the CREATE
 * keyword and applies DDL clause alignment after the first token. It then adds a collapsible rule
 * with a clause breaker, breaks before WITH, and aligns the parenthesised parameter list to
 * CREATE.
 */
namespace Format.Engine.Formatting.RuleProviders
{
    using Format.Engine.Formatting.Helpers;
    using Format.Engine.Formatting.Options;
    using Format.Engine.Formatting.RuleCollection;
    using Format.Engine.Formatting.RuleProviders.Common;
    using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
    using Microsoft.SqlServer.TransactSql.ScriptDom;

    /// <summary>
    /// CreateColumnMasterKeyRuleProvider.cs - Create rules for fragments describing the create column master
    /// key statements
    /// CreateColumnMasterKeyStatement
    /// ColumnMasterKeyParameter
    /// OpenMasterKeyStatement
    /// </summary>
    internal class CreateColumnMasterKeyRuleProvider :
        IRuleProvider<CreateColumnMasterKeyStatement>,
        IRuleProvider<ColumnMasterKeyParameter>,
        IRuleProvider<OpenMasterKeyStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ParenthesisedListRuleProvider m_ParenthesisedListRuleProvider;

        public CreateColumnMasterKeyRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider =
                ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ParenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(CreateColumnMasterKeyStatement fragment)
        {
            // CREATE is the anchor for the parameter list aligned at the end of this method.
            var start = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create);
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            var clauseBreaker = m_Rules
                .AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();

            // WITH is the token found before the first parameter and marks the clause break. The
            // list itself aligns to CREATE, not WITH.
            var masterKeyParameters = fragment.Parameters.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.With);
            clauseBreaker.BreakOn(masterKeyParameters);
            m_ParenthesisedListRuleProvider.Align(fragment.Parameters).To(start, false);
        }

        public void ProvideFor(ColumnMasterKeyParameter fragment)
        {
			// A parameter gets only the equals rule; its line placement follows the parent
			// statement's list alignment.
			m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        public void ProvideFor(OpenMasterKeyStatement fragment)
        {
			// OPEN MASTER KEY gets only the equals rule, with no clause breaker or alignment.
			m_Rules.AddRuleForEquals(fragment, m_Options);
        }
    }
}
