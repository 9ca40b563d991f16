/*
 * Adds layout rules for the ALTER DATABASE family of statements, with one ProvideFor overload per
 * ScriptDom statement type. Each overload finds an anchor keyword in the fragment's tokens, then
 * either breaks the clause on it or aligns an option or file list to it. All rules go into the
 * collector given to the constructor, either directly or through helper providers built with that
 * same collector and options. CreateClauseBreaker is the shared path for clause breaks.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.RuleProviders.Common;
using Format.Engine.Formatting.RuleProviders.Common.AlignmentOption;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class AlterDatabaseRuleProvider :
        IRuleProvider<AlterDatabaseStatement>,
        IRuleProvider<AlterDatabaseModifyNameStatement>,
        IRuleProvider<AlterDatabaseAddFileStatement>,
        IRuleProvider<AlterDatabaseModifyFileStatement>,
        IRuleProvider<AlterDatabaseAddFileGroupStatement>,
        IRuleProvider<AlterDatabaseSetStatement>,
        IRuleProvider<AlterDatabaseScopedConfigurationSetStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;
        private readonly ListRuleProvider m_ListRuleProvider;
        private readonly ClauseAlignmentRuleProvider m_ClauseAlignmentRuleProvider;
        private readonly FileDeclarationListFormatter m_FileDeclarationListFormatter;

        public AlterDatabaseRuleProvider(
            IRuleCollector rules,
            LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            m_ListRuleProvider = new ListRuleProvider(m_Rules, m_Options);
            m_ClauseAlignmentRuleProvider = ClauseAlignmentRuleProvider.ForDdlStatement(m_Rules, m_Options);
            m_FileDeclarationListFormatter = new FileDeclarationListFormatter(m_Rules, m_Options);
        }

        public void ProvideFor(AlterDatabaseStatement fragment)
        {
            m_ClauseAlignmentRuleProvider.AlignAfterFirstToken(fragment);

            AddLineAfterDatabaseName(fragment);
        }

        public void ProvideFor(AlterDatabaseModifyNameStatement fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        public void ProvideFor(AlterDatabaseAddFileStatement fragment)
        {
            // ADD is the anchor for aligning the file declarations. The search runs over the whole
            // statement's tokens, so it takes the first ADD there.
            var addToken =
                fragment.GetTokens()
                    .FirstTokenOfType(TSqlTokenType.Add);

            m_FileDeclarationListFormatter.AlignFileDeclarations(
                fragment.FileDeclarations,
                addToken);

            // FileGroup is set only when the statement names a target file group, so only then is
            // the TO keyword looked up and broken on.
            if (fragment.FileGroup != null)
            {
                var breaker = CreateClauseBreaker(fragment);
                var tokenTO =
                    fragment.GetTokens().FirstTokenOfType(TSqlTokenType.To);
                breaker.BreakOn(tokenTO);
            }
        }

        public void ProvideFor(AlterDatabaseModifyFileStatement fragment)
        {
            // These two providers are made on each call rather than held in fields, and they write
            // to the same collector and options as the rest of the class.
            var parenthesisRuleProvider = new ParenthesisRuleProvider(m_Rules, m_Options);
            var parenthesisedListRuleProvider = new ParenthesisedListRuleProvider(m_Rules, m_Options, null, parenthesisRuleProvider);

            // MODIFY is matched by its identifier text rather than by a token type.
            var token_Modify =
                fragment.GetTokens()
                .FirstIdentifierToken("MODIFY");

            parenthesisedListRuleProvider.Align(fragment.FileDeclaration.Options)
                .To(token_Modify, false);
        }

        public void ProvideFor(AlterDatabaseAddFileGroupStatement fragment)
        {
            var breaker = CreateClauseBreaker(fragment);

            // The CONTAINS keyword is looked up only when one of these flags is set. Otherwise the
            // breaker rule is still added but gets no token to break on.
            if (fragment.ContainsFileStream || fragment.ContainsMemoryOptimizedData)
            {
                var contains = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Contains);
                breaker.BreakOn(contains);
            }
        }

        public void ProvideFor(AlterDatabaseSetStatement fragment)
        {
            var breaker = CreateClauseBreaker(fragment);

            var tokenSet = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Set);

            // Every equals sign inside every option gets its own rule, so an option that holds
            // several assignments is covered for each one.
            foreach (var option in fragment.Options)
            {
                foreach (var equalsToken in option.GetTokens().AllOfType(TSqlTokenType.EqualsSign))
                {
                    m_Rules.AddRuleForEquals(equalsToken, m_Options);
                }
            }

            m_ListRuleProvider
                .Align(fragment.Options)
                .To(tokenSet, true);

            if (fragment.Termination != null)
            {
                // The WITH search is limited to the termination's own tokens, so a WITH that
                // appears inside an option cannot be picked up.
                var tokenWith = fragment.Termination.GetTokens().FirstTokenOfType(TSqlTokenType.With);
                breaker.BreakOn(tokenWith);
            }
        }

        public void ProvideFor(AlterDatabaseScopedConfigurationSetStatement fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        private void AddLineAfterDatabaseName(AlterDatabaseStatement fragment)
        {
            // Without a database name, the statement targets CURRENT, and that keyword is used as
            // the end of the name. With a name, its last token is taken. For example, ALTER
            // DATABASE [Sales] SET ... yields [Sales], and the action token after it is SET.
            var nameToken = fragment.DatabaseName != null
                ? fragment.DatabaseName.GetTokensReversed().FirstTokenOfAnyType
                : fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Current);
            var actionToken = fragment.GetTokensAfterToken(nameToken).FirstTokenOfAnyType;
            var breaker = CreateClauseBreaker(fragment);
            breaker.BreakOn(actionToken);
        }

        /// <summary>
        /// Each call adds a new rule for the given fragment and applies WithCollapseDdlIfShort with
        /// the current options before the breaker is created.
        /// </summary>
        private IFluentBreaker CreateClauseBreaker(TSqlFragment fragment)
        {
            return m_Rules.AddRuleFor(fragment).WithCollapseDdlIfShort(m_Options).NewClauseBreaker();
        }
    }
}
