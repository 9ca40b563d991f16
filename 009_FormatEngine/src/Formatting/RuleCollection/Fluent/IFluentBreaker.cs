using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection.Rules;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection.Fluent
{
    /// <summary>
    /// Gives access to the BreakRule built up behind a fluent breaker, so it can be reused through
    /// CreateFromBreaker.
    /// </summary>
    internal interface IFluentBreakerWithBackingField
    {
        BreakRule BreakRule { get; }
    }

    /// <summary>
    /// Builds one break rule; BreakOn can be called more than once to give several separators.
    /// </summary>
    internal interface IFluentBreaker
    {
        /// <summary>
        /// Specifies that the contents of the list are split by the target token 
        /// </summary>
        /// <param name="token">The token to split the list by</param>
        IFluentBreaker BreakOn(TSqlParserToken token);

        /// <summary>
        /// Specifies that the contents of the list are split by the target token 
        /// </summary>
        /// <param name="fragment">The fragment to split the list by</param>
        IFluentBreaker BreakOn(TSqlFragment fragment);
        
        /// <summary>
        /// Specifies a separate breaker should be used only if the list being broken
        /// has at most itemCount items
        /// </summary>
        /// <param name="itemCount">The maximum number of items in the list for the breaker to be used</param>
        IFluentBreaker ItemCount(int? itemCount);

        /// <summary>
        /// Specifies that the breaker should be given an explicit name to be looked up later
        /// </summary>
        /// <param name="name">The name of the breaker</param>
        IFluentBreaker Named(string name);
    }
}
