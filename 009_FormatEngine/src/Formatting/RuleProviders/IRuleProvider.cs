/*
 * Typed rule provider; the in parameter lets a provider for a base fragment type serve derived
 * fragments.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders
{
    internal interface IRuleProvider<in TFragmentType> : IRuleProvider where TFragmentType : TSqlFragment
    {
        void ProvideFor(TFragmentType fragment);
    }
}
