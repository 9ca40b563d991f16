/*
 * Builds a break rule for the formatter. One constructor creates a rule and registers it in the
 * AlignmentSet's Breaks; the other wraps an already registered rule so that a named rule can be
 * extended later. Each call mutates that one rule and returns the breaker for chaining.
 */
using Format.Engine.Formatting.Alignment.Trie;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection.Rules;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection.Fluent
{
    class FluentBreaker : IFluentBreaker, IFluentBreakerWithBackingField
    {
        private readonly BreakRule m_BreakRule;
        /// <summary>
        /// Exposed only through the explicit interface, so that a rule copier can read the break
        /// type and item count.
        /// </summary>
        BreakRule IFluentBreakerWithBackingField.BreakRule => m_BreakRule;

        public FluentBreaker(AlignmentSet alignments, BreakType breakType)
        {
            m_BreakRule = new BreakRule {BreakType = breakType};
            alignments.Breaks.Add(m_BreakRule);
        }

        public FluentBreaker(BreakRule breakRule)
        {
            m_BreakRule = breakRule;
        }

        public IFluentBreaker BreakOn(TSqlParserToken token)
        {
            // Null, empty and end-of-file tokens are silently ignored, so callers can pass the
            // result of an optional lookup without checking it first.
            if (token == null)
                return this;

            if (token.IsEmpty())
                return this;
          
            if (token.IsOfType(TSqlTokenType.EndOfFile))
               return this;

            m_BreakRule.AddBreakPoint(token);
            return this;
        }

        public IFluentBreaker BreakOn(TSqlFragment fragment)
        {
            return BreakOn(fragment.GetTokens().FirstTokenOfAnyType);
        }

        public IFluentBreaker ItemCount(int? itemCount)
        {
            // A null count leaves any existing count in place.
            if (itemCount != null)
                m_BreakRule.ItemCount = itemCount;
            return this;
        }

        public IFluentBreaker Named(string name)
        {
            m_BreakRule.Name = name;
            return this;
        }
    }
}
