/*
 * Looks up rules already registered in an AlignmentSet by name and wraps them in fluent builders
 * without registering them again, so further calls extend the existing rule.
 */
using System.Linq;
using Format.Engine.Formatting.Alignment.Trie;
using Format.Engine.Formatting.RuleCollection.Rules;

namespace Format.Engine.Formatting.RuleCollection.Fluent
{
    internal class FluentRuleSet : IFluentRuleSet
    {
        private readonly AlignmentSet m_AlignmentSet;

        public FluentRuleSet(AlignmentSet alignmentSet)
        {
            m_AlignmentSet = alignmentSet;
        }

        public IFluentBreaker GetBreakerWithName(string name)
        {
            // Names are matched with ordinal string equality. With duplicate names the first rule
            // in enumeration order wins, and null is returned when nothing matches.
            var breakRule = m_AlignmentSet.Breaks.FirstOrDefault(alignment => alignment.Name == name);
            if (breakRule != null)
                return new FluentBreaker(breakRule);

            return null;
        }

        public IFluentVerticalAligner GetVerticalAlignerWithName(string name)
        {
            var verticalTokens = m_AlignmentSet.Verticals.FirstOrDefault(alignment => alignment.Name == name);
            if (verticalTokens != null)
                return new FluentVerticalAligner(verticalTokens);

            return null;
        }
    }
}
