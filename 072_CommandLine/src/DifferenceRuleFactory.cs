using System;
using System.Collections.Generic;
using System.Text;
using ZalriLio.Shared.Utils.CommandLine;

/// <summary>
/// A DBObjectTypeRuleFactory that has additional Rules for the different,
/// additional, missing and identical tags. The DalbeBex target type is "difference".
/// </summary>
internal sealed class DifferenceRuleFactory : DBObjectTypeRuleFactory
{
    /// <summary>
    /// A one-item definition is split on commas into difference tags and other parts; other parts
    /// are rejoined and handled by the base factory.
    /// </summary>
    public override List<Rule> CreateRule(RuleType type, IList<string> definition)
    {
        if (definition == null)
        {
            throw new ArgumentNullException("definition", ZalriLio.Shared.Utils.CommandLine.RulesStrings.ERR_NULLDEFINITION);
        }

        if (definition.Count != 1)
        {
            // Definitions of several items are passed through unchanged.
            return base.CreateRule(type, definition);
        }

        string[] definitionParts = definition[0].Split(new char[] {','});
        List<string> resultParts = new List<string>(definitionParts.Length);
        StringBuilder combinedParts = new StringBuilder(definition[0].Length);

        foreach (string definitionPart in definitionParts)
        {
            if (IsComparisonString(definitionPart))
            {
                resultParts.Add(definitionPart);
            }
            else
            {
                combinedParts.Append(definitionPart);
                combinedParts.Append(',');
            }
        }

        List<Rule> combinedRules;
        // Example: "table,missing" gives a base rule for "table" plus a difference rule for
        // "missing".
        if (combinedParts.Length != 0 && resultParts.Count != 0)
        {
            combinedParts.Length -= 1; // remove trailing comma as later factory assumes no common separator placement
            combinedRules = base.CreateRule(type, new string[]{combinedParts.ToString()});
        }
        else if (resultParts.Count == 0)
        {
            // Without any difference tag the original definition is used unchanged.
            return base.CreateRule(type, definition);
        }
        else
        {
            combinedRules = new List<Rule>();
        }

        foreach(string comparePart in resultParts)
        {
            if (type == RuleType.Exclude && comparePart == "identical")
            {
                continue; // can't filter on identical completely, as we rely on identical objects being passed into the comparison engine to detect renames
            }

            // Each tag becomes its own inclusive rule on the "difference" target.
            Rule compareRule = new Rule(type, "difference", "difference", true);
            compareRule.AddConstraint(RuleConstraintType.Equals, comparePart);
            combinedRules.Add(compareRule);              
        }

        return combinedRules;
    }

    /// <summary>
    /// The match is exact and case-sensitive, and parts are not trimmed, so " missing" is not a
    /// tag.
    /// </summary>
    private static bool IsComparisonString(string value)
    {
        return value == "different"
            || value == "additional" 
            || value == "missing"
            || value == "identical";
    }
}
