/*
 * Registers layout rules for CREATE LOGIN and ALTER LOGIN statements and the parts below them.
 * Each statement handler adds a rule with a clause breaker and clause alignment; the handlers for
 * login sources, credential changes and option lists then fetch the breaker named "Clause" from
 * the enclosing statement's rules and add break points to it. That lookup needs the statement's
 * handler to have run before its children's. The password source also turns its PASSWORD value
 * into an option fragment with an equals rule and, when more options follow, aligns it with them
 * under WITH.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    class CreateAlterLoginRuleProvider : IRuleProvider<CreateLoginStatement>,
                                         IRuleProvider<AlterLoginStatement>,
                                         IRuleProvider<PasswordCreateLoginSource>,
                                         IRuleProvider<WindowsCreateLoginSource>,
                                         IRuleProvider<AlterLoginAddDropCredentialStatement>,
                                         IRuleProvider<AlterLoginOptionsStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

        public CreateAlterLoginRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }
        
        public void ProvideFor(CreateLoginStatement fragment)
        {
            // Child handlers below look up a breaker named "Clause" on this rule and add break
            // points to it.
            m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
        }

        public void ProvideFor(AlterLoginStatement fragment)
        {
            m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment, false);
        }

        public void ProvideFor(PasswordCreateLoginSource fragment)
        {
            // The password value gets its PASSWORD keyword attached so the equals rule spans
            // PASSWORD = value.
            var passwordOption = fragment.Password.AsFakeFragmentWithStart("PASSWORD");
            m_Rules.AddRuleForEquals(passwordOption, m_Options);

            // With no options after the password, only the equals rule above is added.
            if (fragment.Options.Any())
            {
                // Searches the whole fragment stack for the statement; when none is found the
                // method adds no break and no alignment.
                var createLoginStatement = m_Rules.FragmentStack.FirstOfType<CreateLoginStatement>();
                if (createLoginStatement != null)
                {
                    var loginBreaker = m_Rules.GetRulesFor(createLoginStatement).GetBreakerWithName("Clause");
                    // WITH is searched after the login name, so a WITH earlier in the statement is
                    // not picked.
                    var alignTokens = createLoginStatement.Name.GetTokensAfterFragment().FirstTokenOfType(TSqlTokenType.With);
                    
                    loginBreaker.BreakOn(alignTokens);

                    // PASSWORD goes first because it is written before the other options, so list
                    // alignment follows source order.
                    var options = new List<TSqlFragment> { passwordOption };
                    options.AddRange(fragment.Options);

                    m_ListRuleProvider.Align(options).To(alignTokens, true);
                }
            }
        }

        public void ProvideFor(WindowsCreateLoginSource fragment)
        {
            if (fragment.Options.Any())
            {
                // Unlike the password source, this assumes a CREATE LOGIN parent exists and does
                // not check for one.
                var windowsBreaker = m_Rules.GetRulesForParent<CreateLoginStatement>().GetBreakerWithName("Clause");
                var alignTokens = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);

                windowsBreaker.BreakOn(alignTokens);
            }
        }

        public void ProvideFor(AlterLoginAddDropCredentialStatement fragment)
        {
            var alterLoginBreaker = m_Rules.GetRulesForParent<AlterLoginStatement>().GetBreakerWithName("Clause");
            
            // IsAdd picks which keyword starts the clause, ADD or DROP.
            if (fragment.IsAdd)
            {
                alterLoginBreaker.BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Add));
            }
            else
            {
                alterLoginBreaker.BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Drop));
            }
        }

        public void ProvideFor(AlterLoginOptionsStatement fragment)
        {
            // A single option stays inline; for example one option gives no break or alignment,
            // two options break at WITH and align both.
            if (fragment.Options.Count > 1)
            {
                var alterLoginOptionsBreaker = m_Rules.GetRulesForParent<AlterLoginStatement>().GetBreakerWithName("Clause");
                var alignTokens = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);

                alterLoginOptionsBreaker.BreakOn(alignTokens);

                m_ListRuleProvider.Align(fragment.Options).To(alignTokens, true);
            }
        }
    }
}
