namespace Format.Engine.Formatting.RuleCollection
{
    /// <summary>
    /// Names given to rules with Named(...), so that later providers can find a rule again, e.g.
    /// with GetBreakerWithName.
    /// </summary>
    internal static class RuleNames
    {
        public const string Clause = "Clause";
        public const string Items = "Items";
    }
}
