/*
 * Holds an immutable outcome of a token comparison. The two factories enforce the rule that an
 * equal result has index -1, and a different result carries the index of the first token that
 * differs.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
    public class TextComparisonResult
    {
        private TextComparisonResult(IEnumerable<ParserHelperToken> sourceTokens, IEnumerable<ParserHelperToken> targetTokens, int indexOfFirstDifferentToken, bool equal)
        {
            SourceTokens = sourceTokens;
            TargetTokens = targetTokens;
            IndexOfFirstDifferentToken = indexOfFirstDifferentToken;
            Equal = equal;
        }

        public static TextComparisonResult FromDifferentResult(IEnumerable<ParserHelperToken> sourceTokens, IEnumerable<ParserHelperToken> targetTokens, int indexOfFirstDifferentToken)
        {
            return new TextComparisonResult(sourceTokens, targetTokens, indexOfFirstDifferentToken, equal: false);
        }

        /// <summary>
        /// Both token lists are optional and may be null. TextComparisonResultSummarizer treats a
        /// null list as an empty one.
        /// </summary>
        public static TextComparisonResult FromEqualResult(IEnumerable<ParserHelperToken> leftTokens = null, IEnumerable<ParserHelperToken> rightTokens = null)
        {
            return new TextComparisonResult(leftTokens, rightTokens, indexOfFirstDifferentToken: -1, equal: true);
        }

        public IEnumerable<ParserHelperToken> SourceTokens { get; }

        public IEnumerable<ParserHelperToken> TargetTokens { get; }

        /// <summary>
        /// Is -1 for equal results. Consumers must range-check it before indexing.
        /// </summary>
        public int IndexOfFirstDifferentToken { get; }

        public bool Equal { get; }
    }
}
