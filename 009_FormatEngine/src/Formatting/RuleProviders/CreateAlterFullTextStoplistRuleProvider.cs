/*
 * Adds clause breaks for CREATE and ALTER FULLTEXT STOPLIST statements. Unlike the other statement
 * providers in these files, it builds the clause breaker without a collapse-if-short option. Each
 * optional clause keyword is looked up only when the fragment holds that clause, since the keyword
 * is otherwise absent.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
  internal class CreateAlterFullTextStoplistRuleProvider : 
        IRuleProvider<CreateFullTextStopListStatement>,
        IRuleProvider<AlterFullTextStopListStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public CreateAlterFullTextStoplistRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(CreateFullTextStopListStatement fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();

            if (fragment.SourceStopListName != null)
            {
                // FROM is found by a search through the tokens before the source stoplist name,
                // whereas AUTHORIZATION below must be the token directly before the owner.
                var fromToken = fragment.SourceStopListName
                    .GetTokensBeforeFragment()
                    .FirstTokenOfType(TSqlTokenType.From);

                clauseBreaker.BreakOn(fromToken);
            }

            if (fragment.Owner != null)
            {
                var authorizationToken = fragment.Owner
                    .GetTokensBeforeFragment()
                    .FirstTokenOfAnyType
                    .IfOfType(TSqlTokenType.Authorization);

                clauseBreaker.BreakOn(authorizationToken);
            }
        }

        public void ProvideFor(AlterFullTextStopListStatement fragment)
        {
            var clauseBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();

            if (fragment.Action != null)
            {
                // The first ADD or DROP token in the statement marks the start of the action
                // clause.
                clauseBreaker.BreakOn(
                    fragment.GetTokens().FirstTokenOfType(TSqlTokenType.Add, TSqlTokenType.Drop));
            }
        }
    }
}
