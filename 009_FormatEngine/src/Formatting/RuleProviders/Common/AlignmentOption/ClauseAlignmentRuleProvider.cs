/*
 * Aligns a clause, given as a token, fragment or token range, relative to its statement according
 * to a ClauseAlignment value. The constructor uses an explicit alignment when one is given and
 * falls back to options.ClauseAlignment otherwise; two factories fix the alignment for
 * function/procedure and DDL statements. Each Align overload immediately adds an alignment rule
 * for its target and returns a FluentClauseAligner. Its To method then chooses the target token
 * and can register a break before the clause's first token.
 */
using System.Collections.Generic;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.Formatting.RuleProviders.Common.AlignmentOption
{
    using System.Linq;
    using Microsoft.SqlServer.TransactSql.ScriptDom;

    internal class ClauseAlignmentRuleProvider : IFluentRuleProviderProvider<ClauseAlignmentRuleProvider.FluentClauseAligner>
    {
        private readonly IRuleCollector m_Rules;
        private readonly ClauseAlignment m_ClauseAlignment;

        public ClauseAlignmentRuleProvider(IRuleCollector rules, LayoutOptions options, ClauseAlignment? clauseAlignment = null)
        {
            m_Rules = rules;
            // An explicit alignment takes precedence over the options, which lets the factories
            // force a fixed style.
            m_ClauseAlignment = clauseAlignment ?? options.ClauseAlignment;
        }

        public static ClauseAlignmentRuleProvider ForFunctionProcedureStatement(IRuleCollector rules, LayoutOptions options)
        {
            // Always uses ToStatement, whatever options.ClauseAlignment holds.
            return new ClauseAlignmentRuleProvider(rules, options, ClauseAlignment.ToStatement);
        }

        /// <summary>
        /// With IndentDdlClauses, DDL clauses are indented by one tab; without it they are
        /// right-aligned to the statement keyword.
        /// </summary>
        public static ClauseAlignmentRuleProvider ForDdlStatement(IRuleCollector rules, LayoutOptions options)
        {
            return new ClauseAlignmentRuleProvider(rules, options, options.IndentDdlClauses ? ClauseAlignment.Tabbed : ClauseAlignment.RightAlignedToStatement);
        }

        /// <summary>
        /// The rule is added here, before To is called; To only decides what it aligns to.
        /// </summary>
        public FluentClauseAligner Align(TSqlParserToken token) => new FluentClauseAligner(m_ClauseAlignment, token, m_Rules.AddRuleFor(token).WhichAligns());

        public FluentClauseAligner Align(TSqlFragment fragment) => new FluentClauseAligner(m_ClauseAlignment, fragment.GetTokens().FirstTokenOfAnyType, m_Rules.AddRuleFor(fragment).WhichAligns());

        public FluentClauseAligner Align(TokenRange tokenRange) => new FluentClauseAligner(m_ClauseAlignment, tokenRange.Start, m_Rules.AddRuleFor(tokenRange).WhichAligns());

        /// <summary>
        /// Aligns everything from the fragment's second token through its last token to the
        /// fragment's first token. Index 1 is the second token, so a fragment with a single token
        /// returns early without adding a rule.
        /// </summary>
        public void AlignAfterFirstToken(TSqlFragment fragment, bool forceTab = false)
        {
            var tokenToAlign = fragment.GetTokens().GetTokenAtIndex(1);
            if (tokenToAlign == null) return;

            var lastToken = fragment.GetTokensReversed().FirstTokenOfAnyType;
            Align(new TokenRange(tokenToAlign, lastToken)).To(fragment.GetTokens().FirstTokenOfAnyType);
        }

        public class FluentClauseAligner
        {
            private readonly IFluentAligner m_Aligner;
            private readonly ClauseAlignment m_Alignment;
            private readonly TSqlParserToken m_Token;

            public FluentClauseAligner(ClauseAlignment alignment, TSqlParserToken token, IFluentAligner aligner)
            {
                m_Alignment = alignment;
                m_Token = token;
                m_Aligner = aligner;
            }

            public void To(TSqlParserToken statementToken, TSqlParserToken firstListItemToken, IFluentBreaker breaker = null)
            {
                // A null first list item falls back to the statement token, so AsPartOfList then
                // aligns to the statement.
                DoAlignment(statementToken, firstListItemToken ?? statementToken, breaker);
            }

            public void To(TSqlParserToken statementToken, IList<TSqlFragment> list = null, IFluentBreaker breaker = null)
            {
                DoAlignment(statementToken, GetFirstListItemToken(list) ?? statementToken, breaker);
            }

            private void DoAlignment(TSqlParserToken statementToken, TSqlParserToken firstListItemToken, IFluentBreaker breaker)
            {
                switch (m_Alignment)
                {
                    case ClauseAlignment.ToStatement:
                    case ClauseAlignment.RightAlignedToStatement:
                        // For the two statement-relative cases, AsAlignmentType converts the
                        // clause alignment to an AlignmentType, and no offset is applied.
                        m_Aligner.To(statementToken, m_Alignment.AsAlignmentType()).WithNoOffset();
                        break;

                    case ClauseAlignment.AsPartOfList:
                        m_Aligner.To(firstListItemToken, AlignmentType.LeftAligned);
                        break;

                    case ClauseAlignment.Tabbed:
                        m_Aligner.To(statementToken, AlignmentType.LeftAligned).IndentByTab();
                        break;
                }

                // The break, if any, is placed before the clause's own first token, after the
                // alignment has been chosen.
                breaker?.BreakOn(m_Token);
            }

            private static TSqlParserToken GetFirstListItemToken(IList<TSqlFragment> list)
            {
                // A null or empty list yields null, which makes callers fall back to the statement
                // token. Comments are counted, so a leading comment becomes the first item.
                return list != null && list.Any()
                    ? list.GetTokens().FirstTokenOfAnyTypeIncludingComments
                    : null;
            }
        }
    }
}
