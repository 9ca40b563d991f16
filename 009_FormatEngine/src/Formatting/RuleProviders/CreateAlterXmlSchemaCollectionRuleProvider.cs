/*
 * Registers layout rules for CREATE and ALTER XML SCHEMA COLLECTION statements. Both overloads
 * follow the same steps: they add a clause breaker to the statement and mark the first token of
 * its schema expression as a break point.
 */
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateAlterXmlSchemaCollectionRuleProvider :
        IRuleProvider<CreateXmlSchemaCollectionStatement>,
        IRuleProvider<AlterXmlSchemaCollectionStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public CreateAlterXmlSchemaCollectionRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(CreateXmlSchemaCollectionStatement fragment)
        {
            // Each call adds a rule entry for the statement and takes a new clause breaker from
            // it; BreakOn then records where a clause split may happen.
            IFluentBreaker clausesBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();

            TSqlParserToken expressionStartToken = fragment.Expression.GetTokens().FirstTokenOfAnyType;

            clausesBreaker.BreakOn(expressionStartToken);
        }

        public void ProvideFor(AlterXmlSchemaCollectionStatement fragment)
        {
            IFluentBreaker clausesBreaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();

            // As in the CREATE overload, the expression's first token is used whatever its type.
            TSqlParserToken expressionStartToken = fragment.Expression.GetTokens().FirstTokenOfAnyType;

            clausesBreaker.BreakOn(expressionStartToken);
        }
    }
}
