/*
 * Decides whether a rule targeting "difference" applies to a comparison result, by comparing the
 * rule's first constraint value with the Difference's type.
 */
using System;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.Utils.CommandLine;
using Rule = ZalriLio.Shared.Utils.CommandLine.Rule;

/// <summary>
/// Matches a difference against the different, additional, missing or identical tag of a rule.
/// </summary>
internal sealed class DifferenceRuleMatcher : IRuleMatcher
{
    public RuleMatchResult Matches(Rule rule, string target, params object[] targetValues)
    {
        // Only the first target value is inspected; anything that is not a Difference, or any
        // other target, makes the rule not apply.
        Difference difference = targetValues[0] as Difference;
        if (target != "difference" || difference == null)
        {
            return RuleMatchResult.DoesNotApply;
        }

        switch (rule[0].Value)
        {
            case "different":
                return difference.Type == DifferenceType.Different ? RuleMatchResult.Matches : RuleMatchResult.DoesNotMatch;
            case "additional":
                // Names are relative to the first database: "additional" means present only in the
                // second (OnlyIn2), "missing" only in the first (OnlyIn1).
                return difference.Type == DifferenceType.OnlyIn2 ? RuleMatchResult.Matches : RuleMatchResult.DoesNotMatch;
            case "missing":
                return difference.Type == DifferenceType.OnlyIn1 ? RuleMatchResult.Matches : RuleMatchResult.DoesNotMatch;
            case "identical":
                return difference.Type == DifferenceType.Equal ? RuleMatchResult.Matches : RuleMatchResult.DoesNotMatch;
            // Unrecognised values make the rule not apply rather than fail to match.
            default:
                return RuleMatchResult.DoesNotApply;
        }
    }
}
