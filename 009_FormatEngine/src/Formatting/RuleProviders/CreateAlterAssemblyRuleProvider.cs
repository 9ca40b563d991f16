/*
 * Registers layout rules for CREATE and ALTER ASSEMBLY statements and for their options in one
 * shared rule collector. Both statement kinds go through ProvideForCommon. It adds a
 * collapse-if-short rule for the statement, builds a clause breaker, and breaks before ADD, FROM,
 * DROP and WITH. ALTER then also aligns its added and dropped file lists under the ALTER keyword.
 * Assembly options only get an equals-sign rule. The helper providers are built once, from the
 * same collector and options, so all their rules land in one collection.
 */
using System.Linq;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// Provider for assembly DDLs:
    ///     CREATE ASSEMBLY &lt;name&gt; FROM &lt;path&gt;
    ///     ADD FILE FROM &lt;path&gt;
    ///     ALTER ASSEMBLY &lt;name&gt; .... - from http://msdn.microsoft.com/en-au/library/ms180270.aspx
    ///     DROP ASSEMBLY [ IF EXISTS ] &lt;name&gt;
    ///     DROP FILE [ IF EXISTS ] &lt;name&gt; - from http://msdn.microsoft.com/en-au/library/ms190890.aspx
    /// </summary>
    internal class CreateAlterAssemblyRuleProvider : IRuleProvider<CreateAssemblyStatement>, IRuleProvider<AlterAssemblyStatement>, IRuleProvider<AssemblyOption>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;

        public CreateAlterAssemblyRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
        }

        /// <summary>
        /// CREATE needs nothing beyond the common rules, because it has no ADD FILE or DROP FILE
        /// lists.
        /// </summary>
        public void ProvideFor(CreateAssemblyStatement fragment)
        {
            ProvideForCommon(fragment);
        }

        public void ProvideFor(AlterAssemblyStatement fragment)
        {
            ProvideForCommon(fragment);

            // Despite its name, this is the ALTER keyword itself, which serves as the alignment
            // anchor for both file lists.
            var tokensAfterStatement = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Alter);

            if(fragment.AddFiles.Any())
            {
                m_ListRuleProvider.Align(fragment.AddFiles).To(tokensAfterStatement, true);
            }
            if (fragment.DropFiles.Any())
            {
                m_ListRuleProvider.Align(fragment.DropFiles).To(tokensAfterStatement, true);
            }
        }

        /// <summary>
        /// Each assembly option only gets spacing rules around its equals sign.
        /// </summary>
        public void ProvideFor(AssemblyOption fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        /// <summary>
        /// Used by both CREATE and ALTER, so every token search must cope with the clause being
        /// absent; a missing keyword yields null and is skipped.
        /// </summary>
        private void ProvideForCommon(AssemblyStatement fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment)
                .WithCollapseDdlIfShort(m_Options)
                .NewClauseBreaker();

            // This first CREATE or ALTER token is the anchor for the option and parameter lists
            // below.
            var afterStatementTokens = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Create, TSqlTokenType.Alter);

            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

            var addToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Add);
            var fromToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.From);
            // When ADD is present, FROM is searched for again only among the tokens before ADD.
            // For "ALTER ASSEMBLY a ADD FILE FROM 'y'", that search finds nothing, so the break
            // goes only before ADD and not before the FROM inside ADD FILE.
            if(addToken != null)
            {
                clauseBreaker.BreakOn(addToken);
                fromToken = fragment.GetTokensBeforeToken(addToken).FirstTokenOfType(TSqlTokenType.From);
            }
            if(fromToken != null)
            {
                clauseBreaker.BreakOn(fromToken);
            }

            // Only the first DROP gets a clause break; further dropped files are laid out by the
            // list alignment in the ALTER overload.
            var dropToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Drop);
            if(dropToken != null)
            {
                clauseBreaker.BreakOn(dropToken);
            }
            // Non-empty options imply a WITH clause. The break goes before its first WITH, and the
            // options are aligned relative to the CREATE/ALTER token.
            if (fragment.Options.Any())
            {
                var firstWithToken = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With);
                clauseBreaker.BreakOn(firstWithToken);
                m_ListRuleProvider.Align(fragment.Options).To(afterStatementTokens, true);
            }
            if(fragment.Parameters.Any())
            {
                m_ListRuleProvider.Align(fragment.Parameters).To(afterStatementTokens, true);
            }
        }
    }
}
