/*
 * Computes a final CalculatedAlignment for each non-whitespace token by walking the token list in
 * order and asking CalculatedAlignmentFactory for each one, given the token before it and that
 * token's alignment. The factory, the RelativeAligner and this class share one token-to-alignment
 * map, so anchors computed earlier are visible to tokens handled later, and the
 * TokenColumnCalculator is updated after every token. Comments standing alone on their line are
 * held back and then given the column of the next token that ends the run. Once every token has an
 * entry, PostProcessor reworks the same map, which FinalAlignmentForToken then reads.
 */
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment.PostProcessing;
using Format.Engine.Formatting.Alignment.Trie;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.Printing;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Alignment
{
    internal class AlignmentProvider : IAlignmentProvider
    {
        private readonly LayoutOptions m_Options;
        private readonly AlignmentTrie m_AlignmentScopes;
        private readonly TokenColumnCalculator m_TokenColumnCalculator;
        private readonly Dictionary<TSqlParserToken, CalculatedAlignment> m_CalculatedAlignmentsMap = new Dictionary<TSqlParserToken, CalculatedAlignment>();

        private readonly CalculatedAlignmentFactory m_Factory;

        public AlignmentProvider(LayoutOptions options, AlignmentTrie alignmentScopes, IList<TSqlParserToken> tokens)
        {
            m_Options = options;
            m_AlignmentScopes = alignmentScopes;

            // The wrap expansion changes the trie before the aligner and factory are built, and
            // the RelativeAligner constructor reads the trie's relative rules.
            SimpleWrapExpander.ExpandSimpleWrapIntoChopIfLong(alignmentScopes, tokens);

            m_TokenColumnCalculator = new TokenColumnCalculator(options);
            var relativeAligner = new RelativeAligner(m_CalculatedAlignmentsMap, alignmentScopes, options);
            var whitespaceSeparationRules = new TokenWhitespaceSeparationRules(options);

            m_Factory = new CalculatedAlignmentFactory(options, relativeAligner, whitespaceSeparationRules,
                alignmentScopes, m_TokenColumnCalculator, tokens, m_CalculatedAlignmentsMap);
        }

        public void Process(IList<TSqlParserToken> tokens)
        {
            // Sentinel predecessor for the first token; its type int.MinValue is checked below so
            // the first real token never counts as sharing a line with it.
            var previousToken = new TSqlParserToken(unchecked((TSqlTokenType)int.MinValue), string.Empty);
            var previousCalculatedAlignment = new CalculatedAlignment(previousToken);
            var commentsAfterCode = new List<CalculatedAlignment>();
            foreach (var token in tokens)
            {
                if (token.IsOfType(TSqlTokenType.WhiteSpace))
                {
                    continue;
                }
                var calculatedAlignment = m_Factory.CreateForToken(token, previousToken, previousCalculatedAlignment);

                var nextToken = new FakeFragment(tokens).GetTokensAfterToken(token, false).FirstTokenOfAnyType;
                var onTheSameLine = previousToken.Line == token.Line && previousToken.TokenType != unchecked((TSqlTokenType) int.MinValue);
                // True when there is no next token or the next token starts on another line; it
                // does not test whether that token is a comment.
                var moreCommentsAfter = nextToken?.Line == token.Line ? false : true;
                var isOnItsOwnLine = !onTheSameLine;
                var isComment = token.IsComment();
                // A comment alone on its line is queued; a run of such lines, e.g. two comment
                // lines above a SELECT, stays queued until the SELECT arrives, and then both take
                // its ActualColumn, anchor token and offset.
                var isNotFollowedByMoreComments = (isComment && isOnItsOwnLine && moreCommentsAfter);
                if (isNotFollowedByMoreComments)
                {
                    commentsAfterCode.Add(calculatedAlignment);
                }
                else if (commentsAfterCode.Any())
                {
                    foreach (var commentAfterCode in commentsAfterCode)
                    {
                        commentAfterCode.ActualColumn = calculatedAlignment.ActualColumn;
                        commentAfterCode.RelativelyAlignedToToken = calculatedAlignment.RelativelyAlignedToToken;
                        commentAfterCode.RelativeAlignmentOffset = calculatedAlignment.RelativeAlignmentOffset;
                    }
                    commentsAfterCode.Clear();
                }

                // Queued comments are also passed to the column calculator and stored here before
                // the flush; the map holds the same object, so the copied values land in the
                // stored entry afterwards.
                m_TokenColumnCalculator.Update(calculatedAlignment);
                m_CalculatedAlignmentsMap[token] = calculatedAlignment;

                previousToken = token;
                previousCalculatedAlignment = calculatedAlignment;
            }

            // Post-processing runs only once every non-whitespace token has an entry in the shared
            // map.
            var unresolvedOffsetIfBrokenColumnsVisitor = new PostProcessor(m_CalculatedAlignmentsMap, m_AlignmentScopes, m_Options, tokens);
            unresolvedOffsetIfBrokenColumnsVisitor.PostProcess();
        }

        public CalculatedAlignment FinalAlignmentForToken(TSqlParserToken token)
        {
            return m_CalculatedAlignmentsMap[token];
        }

        public bool HasTokenBeenSwapped(TSqlParserToken token, out TSqlParserToken tokenToBeSwappedWith)
        {
            tokenToBeSwappedWith = m_AlignmentScopes[token].SwappedWith;
            return tokenToBeSwappedWith != null;
        }
    }
}
