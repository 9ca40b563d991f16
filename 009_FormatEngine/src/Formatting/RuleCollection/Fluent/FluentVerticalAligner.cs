/*
 * Builds a vertically linked tokens rule. The first constructor creates one and adds it to the
 * AlignmentSet's Verticals; the second wraps an existing rule found by name. Every method edits
 * that single rule and returns this aligner for chaining.
 */
using System;
using Format.Engine.Formatting.Alignment.Trie;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.RuleCollection.Rules;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection.Fluent
{
    class FluentVerticalAligner : IFluentVerticalAligner
    {
        private readonly VerticallyLinkedTokensRule m_VerticallyLinkedTokensRule;

        public FluentVerticalAligner(AlignmentSet alignmentSet)
        {
            m_VerticallyLinkedTokensRule = new VerticallyLinkedTokensRule();
            alignmentSet.Verticals.Add(m_VerticallyLinkedTokensRule);
        }

        public FluentVerticalAligner(VerticallyLinkedTokensRule verticallyLinkedTokensRule)
        {
            m_VerticallyLinkedTokensRule = verticallyLinkedTokensRule;
        }

        public IFluentVerticalAligner AlignmentPoint(TSqlParserToken token)
        {
            // Unlike the breaker, this throws on a null token instead of ignoring it.
            if (token == null) 
                throw new ArgumentNullException("token");

            // The null-conditional call and the guards below make each method a no-op if the
            // wrapped rule is null.
            m_VerticallyLinkedTokensRule?.AddAlignmentPoint(token);

            return this;
        }

        public IFluentVerticalAligner UnalignedLineEndPoint(TSqlParserToken token)
        {
            if (token == null) 
                throw new ArgumentNullException("token");

            m_VerticallyLinkedTokensRule?.AddUnalignedLineEndPoint(token);

            return this;
        }
        
        public IFluentVerticalAligner Named(string name)
        {
            if (m_VerticallyLinkedTokensRule != null)
            {
                m_VerticallyLinkedTokensRule.Name = name;
            }
            return this;
        }

        public IFluentVerticalAligner AsTabStop()
        {
            if (m_VerticallyLinkedTokensRule != null)
            {
                // These methods only set flags to true; nothing here clears them.
                m_VerticallyLinkedTokensRule.AsTabStop = true;
            }
            return this;
        }

        public IFluentVerticalAligner AsFragmentWrap()
        {
            if (m_VerticallyLinkedTokensRule != null)
            {
                m_VerticallyLinkedTokensRule.AsFragmentWrapPoint = true;
            }
            return this;
        }
    }
}
