/*
 * Entry point for attaching rules to one AlignmentSet and token range: each Which method hands
 * back a fluent builder that writes into that same set. Each call to WhichBreaks or
 * WhichVerticallyAligns adds another new rule to the set.
 */
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Alignment.Trie;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection.Rules;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection.Fluent
{
    class FluentRuleAdder : IFluentRuleAdder
    {
        private readonly LayoutOptions m_Options;
        private readonly AlignmentSet m_AlignmentSet;
        private readonly TokenRange m_TokenRange;
        private readonly int? m_Count;

        public FluentRuleAdder(LayoutOptions options, AlignmentSet alignmentSet, TokenRange tokenRange, int? count = null)
        {
            m_Options = options;
            m_AlignmentSet = alignmentSet;
            m_TokenRange = tokenRange;

            m_Count = count;
        }

        public IFluentAligner WhichAligns()
        {
            return new FluentAligner(m_Options, m_AlignmentSet, m_TokenRange);
        }

        public IFluentBreakerWithoutBreakType WhichBreaks()
        {
            var breaker = new FluentBreakerWithoutBreakType(m_AlignmentSet);
            // The count given at construction is forwarded to every breaker this adder creates.
            if (m_Count != null)
                breaker.ItemCount(m_Count.Value);

            return breaker;
        }

        public IFluentVerticalAligner WhichVerticallyAligns()
        {
            return new FluentVerticalAligner(m_AlignmentSet);
        }

        public IFluentBreaker CreateFromBreaker(IFluentBreaker breaker)
        {
            // The cast throws unless the breaker exposes its backing rule. Only the break type and
            // item count are copied into the newly registered rule; break points and name are not.
            var fluentBreaker = (IFluentBreakerWithBackingField) breaker;
            return new FluentBreaker(m_AlignmentSet, fluentBreaker.BreakRule.BreakType)
                .ItemCount(fluentBreaker.BreakRule.ItemCount);
        }

        public void WhichIsSwappedWith(TSqlParserToken otherToken)
        {
            // A second call overwrites the token set by the first.
            m_AlignmentSet.SwappedWith = otherToken;
        }
    }
}
