using Format.Engine.Formatting.Options;

namespace Format.Engine.Formatting.RuleCollection.Fluent
{
    /// <summary>
    /// A break type must be chosen with Using before the remaining breaker methods can be reached.
    /// </summary>
    internal interface IFluentBreakerWithoutBreakType
    {
        /// <summary>
        /// Specifies what method should be used when breaking
        /// </summary>
        /// <param name="breakType">The method of when/how to break</param>
        /// <returns>The break rule with its associated type</returns>
        IFluentBreaker Using(BreakType breakType);
    }
}
