using ZalriLio.Shared.Utils.CommandLine;

/// <summary>
/// A DBObjectTypeRuleMatcherFactory that matches rules with the "difference" target type
/// against the type of a difference.
/// </summary>
internal sealed class DifferenceRuleMatcherFactory : DBObjectTypeRuleMatcherFactory
{
    private readonly IRuleMatcher differenceMatcher;

    public DifferenceRuleMatcherFactory(bool caseSensitive) : base(caseSensitive)
    {
        this.differenceMatcher = new DifferenceRuleMatcher();
    }

    /// <summary>
    /// Only rules whose target type is "difference" get the shared difference matcher; the rest
    /// keep the object type matching.
    /// </summary>
    public override IRuleMatcher CreateMatcher(Rule rule)
    {
        if (rule.TargetType != "difference")
        {
            return base.CreateMatcher(rule);
        }
        return this.differenceMatcher;
    }
}
