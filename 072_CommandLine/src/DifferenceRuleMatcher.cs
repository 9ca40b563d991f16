using System;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.Utils.CommandLine;

/// <summary>
/// Matches a difference against the different, additional, missing or identical tag of a rule.
/// </summary>
internal sealed class DifferenceRuleMatcher : IRuleMatcher
{
    /// <summary>
    /// The difference is expected as the first target value; any other target or value is not
    /// applicable, not a mismatch.
    /// </summary>
    public RuleMatchResult Matches(Rule rule, string target, params object[] targetValues)
    {
        Difference difference = targetValues[0] as Difference;
        if (target != "difference" || difference == null)
        {
            return RuleMatchResult.NotApplicable;
        }

        switch (rule[0].Value)
        {
            case "different":
                return difference.Type == DifferenceType.Different ? RuleMatchResult.Match : RuleMatchResult.NoMatch;
            // "additional" means present only in the second database and "missing" only in the
            // first.
            case "additional":
                return difference.Type == DifferenceType.OnlyIn2 ? RuleMatchResult.Match : RuleMatchResult.NoMatch;
            case "missing":
                return difference.Type == DifferenceType.OnlyIn1 ? RuleMatchResult.Match : RuleMatchResult.NoMatch;
            case "identical":
                return difference.Type == DifferenceType.Equal ? RuleMatchResult.Match : RuleMatchResult.NoMatch;
            // Unknown tags are not applicable, so they neither include nor exclude.
            default:
                return RuleMatchResult.NotApplicable;
        }
    }
}
