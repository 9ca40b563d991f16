using Format.Engine.Formatting.RuleCollection;

namespace Format.Engine.Utility
{
    /// <summary>
    /// Names of break rules that providers look up with GetBreakerWithName; the same names the
    /// rules are given with Named(...).
    /// </summary>
    internal static class RuleBreakerNames
    {
        public const string Clause = RuleNames.Clause;
    }
}
