using Format.Engine.Formatting.RuleCollection.Fluent;

namespace Format.Engine.Formatting.RuleCollection
{
    /// <summary>
    /// Lookup of named rules made earlier, so a later provider can reuse or extend them; both
    /// methods give null when no such name exists.
    /// </summary>
    internal interface IFluentRuleSet
    {
        /// <summary>
        /// Retrieves the breaker that has the supplied name, or null
        /// </summary>
        /// <param name="name">The name of the breaker</param>
        IFluentBreaker GetBreakerWithName(string name);

        /// <summary>
        /// Retrieves the vertical aligner that has the supplied name, or null
        /// </summary>
        /// <param name="name">The name of the aligner</param>
        IFluentVerticalAligner GetVerticalAlignerWithName(string name);
    }
}
