/*
 * Registers layout rules for CREATE and ALTER audit specifications and for their individual
 * ADD/DROP parts. For the statement, a collapse-if-short clause breaker breaks before FOR, before
 * the first ADD or DROP part and before WITH of the state clause. The parts list aligns under FOR
 * when there is one, otherwise under CREATE/ALTER. The STATE option becomes a synthetic fragment
 * with an equals rule and parenthesis alignment. Each part separately aligns its parenthesised
 * details to its own ADD or DROP keyword.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// Provider for audit specification DDLs:
    ///     CREATE SERVER AUDIT SPECIFICATION &lt;name&gt; ... - from http://msdn.microsoft.com/en-gb/library/cc280310.aspx
    ///     CREATE DATABASE AUDIT SPECIFICATION &lt;name&gt; ... - from http://msdn.microsoft.com/en-us/library/cc280424.aspx
    ///     ALTER SERVER AUDIT SPECIFICATION &lt;name&gt; - from http://msdn.microsoft.com/en-gb/library/cc280876.aspx
    ///     ALTER DATABASE AUDIT SPECIFICATION &lt;name&gt; - from http://msdn.microsoft.com/en-gb/library/cc280391.aspx
    /// </summary>
    internal class CreateAlterAuditSpecificationRuleProvider : IRuleProvider<AuditSpecificationStatement>, IRuleProvider<AuditSpecificationPart>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ParenthesisRuleProvider m_ParenthesisRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly ListRuleProvider m_ListRuleProvider;

        public CreateAlterAuditSpecificationRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ParenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
        }

        public void ProvideFor(AuditSpecificationStatement fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();

            var firstTokenOfAuditSpecification = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create, TSqlTokenType.Alter);

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

            // This stays null when the audit name is absent, which makes the parts fall back to
            // the CREATE/ALTER token as their anchor.
            TSqlParserToken forToken = null;
            if (fragment.AuditName != null)
            {
                forToken = fragment.AuditName.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.For);
                clauseBreaker.BreakOn(forToken);
            }

            if (fragment.Parts.Any())
            {
                // The first part's leading token is used only if it is ADD or DROP.
                var firstPartToken = fragment.Parts.GetTokens<AuditSpecificationPart>().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Add, TSqlTokenType.Drop);
                clauseBreaker.BreakOn(firstPartToken);

                m_ListRuleProvider.Align(fragment.Parts).To(forToken ?? firstTokenOfAuditSpecification, true);
            }

            if (fragment.AuditState != OptionState.NotSet)
            {
                // Scanning in reverse finds the last WITH, which belongs to the state clause at
                // the end of the statement, not to any earlier WITH.
                var firstWithStateToken = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.With);
                clauseBreaker.BreakOn(firstWithStateToken);

                // Also searched in reverse, so the STATE keyword taken is the last one in the
                // statement.
                var stateToken = fragment.GetTokensReversed().FirstIdentifierToken("STATE");
                // Looks two tokens past STATE and keeps that token only when it is ON or OFF;
                // otherwise it is dropped.
                var maybeKeywordAfterState = fragment.GetTokensAfterToken(stateToken).GetTokenAtIndex(1)
                    .IfOfType(TSqlTokenType.On, TSqlTokenType.Off);

                // The synthetic fragment spans from STATE to the ON/OFF keyword, giving the equals
                // and parenthesis rules a single unit to act on.
                var fakeFragment = new FakeFragment(fragment.ScriptTokenStream, stateToken, maybeKeywordAfterState);
                m_Rules.AddRuleForEquals(fakeFragment, m_Options);
                m_ParenthesisRuleProvider.Align(fakeFragment).To(firstTokenOfAuditSpecification);
            }
        }

        public void ProvideFor(AuditSpecificationPart fragment)
        {
            // The details are aligned to the part's leading ADD or DROP token, kept only when it
            // is one of those two keywords.
            var firstTokenOfPart = fragment.GetTokens().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Add, TSqlTokenType.Drop);
            m_ParenthesisRuleProvider.Align(fragment.Details).To(firstTokenOfPart);
        }
    }
}
