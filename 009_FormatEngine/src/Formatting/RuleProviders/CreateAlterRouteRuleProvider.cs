/*
 * Registers layout rules for CREATE ROUTE and ALTER ROUTE statements and for their options. Both
 * statement kinds go through one helper. It puts a clause breaker on the statement and gives it
 * the WITH keyword, the ADDRESS identifier and whichever optional route keywords occur. Each route
 * option gets an equals-sign rule.
 */
using System.Linq;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.Formatting.RuleProviders
{
    internal class CreateAlterRouteRuleProvider : IRuleProvider<CreateRouteStatement>, IRuleProvider<AlterRouteStatement>, IRuleProvider<RouteOption>
    {
        readonly IRuleCollector m_Rules;
        readonly LayoutOptions m_Options;
        readonly string[] m_OptionalBreakPoints;

        public CreateAlterRouteRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
            
            // These keywords may be absent from a statement. They are matched by identifier text,
            // and any name not found is dropped before breaking.
            m_OptionalBreakPoints = new[]{"BROKER_INSTANCE", "SERVICE_NAME" , "LIFETIME", "MIRROR_ADDRESS"};
        }

        public void ProvideFor(CreateRouteStatement fragment)
        {
            BreakOnRouteOptions(fragment);
        }

        public void ProvideFor(AlterRouteStatement fragment)
        {
            BreakOnRouteOptions(fragment);
        }
        
        public void ProvideFor(RouteOption fragment)
        {
            m_Rules.AddRuleForEquals(fragment, m_Options);
        }

        /// <summary>
        /// Break points are added in this order: WITH, ADDRESS, then the optional keywords in array
        /// order. WITH and ADDRESS are passed without a null filter.
        /// </summary>
        void BreakOnRouteOptions(TSqlFragment fragment)
        {
            var breaker = m_Rules.AddRuleFor(fragment).NewClauseBreaker();
            breaker.BreakOn(fragment.GetTokens().FirstTokenOfType(TSqlTokenType.With));
            breaker.BreakOn(fragment.GetTokens().FirstIdentifierToken("ADDRESS"));

            // The query is deferred and runs in the foreach below. Each name is searched from the
            // fragment's first token, so only its first occurrence becomes a break point. For
            // example, a statement with SERVICE_NAME and ADDRESS but no LIFETIME yields only the
            // SERVICE_NAME token here.
            var additionalBreakPoints =
                from breakPoint in m_OptionalBreakPoints
                let breakPointToken = fragment.GetTokens().FirstIdentifierToken(breakPoint)
                where breakPointToken != null
                select breakPointToken;
            
            foreach (var point in additionalBreakPoints)
            {
                breaker.BreakOn(point);
            }
        }
    }
}
