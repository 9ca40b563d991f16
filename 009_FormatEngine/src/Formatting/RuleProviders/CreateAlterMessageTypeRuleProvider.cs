/*
 * Registers layout rules for CREATE and ALTER MESSAGE TYPE statements. The base-type handler
 * creates the statement's rule with a clause breaker, aligns clauses after the first token, and
 * adds a break before VALIDATION plus a rule for the equals sign that follows it. The CREATE
 * handler then looks up a breaker named "Clause" on the rules already recorded for the fragment
 * and adds a break before AUTHORIZATION. That lookup expects the base handler to have created the
 * breaker for the same fragment.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateAlterMessageTypeRuleProvider : IRuleProvider<MessageTypeStatementBase>, IRuleProvider<CreateMessageTypeStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

        public CreateAlterMessageTypeRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        public void ProvideFor(MessageTypeStatementBase fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);

            if (fragment.ValidationMethod != MessageValidationMethod.NotSpecified)
            {
                // The VALIDATION keyword is found after the name (and any AUTHORIZATION owner), and
                // the equals sign after it comes before the validation method (e.g. NONE).
                var validationClauseToken =
                    fragment.Name.GetTokensAfterFragment().FirstIdentifierToken("VALIDATION");
                // The equals sign is searched for only after the VALIDATION token, so an equals
                // sign earlier in the statement cannot be picked up.
                var equalsToken = fragment.GetTokensAfterToken(validationClauseToken, true).FirstTokenOfType(TSqlTokenType.EqualsSign);
                clauseBreaker.BreakOn(validationClauseToken);
                m_Rules.AddRuleForEquals(equalsToken, m_Options);
            }
        }

        public void ProvideFor(CreateMessageTypeStatement fragment)
        {
            // Without an owner there is no AUTHORIZATION clause, so the rules set by the base
            // handler are left unchanged.
            if (fragment.Owner != null)
            {
                var rules = m_Rules.GetRulesFor(fragment);
                var clauseBreaker = rules.GetBreakerWithName("Clause");
                // The first token before the owner name is checked to be AUTHORIZATION before it
                // is used as the break point.
                var ownerToken = fragment.Owner.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.Authorization);
                clauseBreaker.BreakOn(ownerToken);
            }
        }
    }
}
