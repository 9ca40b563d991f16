/*
 * Starts fluent rule building from a token, fragment or token range; the out parameter lets a
 * provider of a derived type stand in for a base one.
 */
using Format.Engine.Formatting.Alignment;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders.Common
{
    internal interface IFluentRuleProviderProvider<out TFluentRuleProvider>
    {
        TFluentRuleProvider Align(TSqlParserToken token);
        TFluentRuleProvider Align(TSqlFragment fragment);
        TFluentRuleProvider Align(TokenRange tokenRange);
    }
}
