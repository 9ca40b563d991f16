/*
 * Registers layout rules for CREATE and ALTER CRYPTOGRAPHIC PROVIDER statements. Both pass their
 * name and file literal to one shared routine. That routine adds a collapse-if-short clause
 * breaker and clause alignment after the first token, breaks before the first FROM after the name,
 * and adds an equals-sign rule when a file literal is present.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// Provider for Cryptographic Provider DDLs:
    ///     CREATE CRYPTOGRAPHIC PROVIDER &lt;name&gt;...- from http://msdn.microsoft.com/en-gb/library/bb522226.aspx
    ///     ALTER CRYPTOGRAPHIC PROVIDER &lt;name&gt; ... - from http://msdn.microsoft.com/en-gb/library/bb522226.aspx
    /// </summary>
    internal class CreateAlterCryptographicProviderRuleProvider : IRuleProvider<CreateCryptographicProviderStatement>, IRuleProvider<AlterCryptographicProviderStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

        public CreateAlterCryptographicProviderRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        public void ProvideFor(CreateCryptographicProviderStatement fragment)
        {
            DoCommonFormatting(fragment, fragment.Name, fragment.File);
        }

        public void ProvideFor(AlterCryptographicProviderStatement fragment)
        {
            DoCommonFormatting(fragment, fragment.Name, fragment.File);
        }

        /// <summary>
        /// Both statement types expose Name and File separately, so those are passed in while the
        /// statement itself is handled as a plain fragment.
        /// </summary>
        private void DoCommonFormatting(TSqlFragment fragment, Identifier name, Literal file)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

            // FROM is searched only after the name, so any FROM token earlier in the statement is
            // never chosen.
            var fromToken = name.GetTokensAfterFragment().FirstTokenOfType(TSqlTokenType.From);
            clauseBreaker.BreakOn(fromToken);

            // Without a file literal there is no equals sign to space, so only the clause rules
            // apply.
            if (file != null)
            {
                // The token directly before the file literal is kept only if it is an equals sign,
                // and that single token gets the equals rule.
                var equalsToken = file.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.EqualsSign);
                m_Rules.AddRuleForEquals(equalsToken, m_Options);
            }
        }
    }
}
