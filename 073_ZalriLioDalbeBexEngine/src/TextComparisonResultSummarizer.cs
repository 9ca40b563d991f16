/*
 * Builds a short excerpt of the source and the target around their first differing token. The
 * shared prefix is built from source tokens before the index. Each side then gets its own token at
 * the index, followed by its own later tokens. Both the prefix and the suffixes are cut to roughly
 * numContextCharacters, with "…" marking any tokens left out.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZalriLio.DalbeBex.Engine
{
    public static class TextComparisonResultSummarizer
    {
        public static TextComparisonResultSummary GetSummaryTextForFirstDifference(TextComparisonResult result, int numContextCharacters, Options options)
        {
            var ignoreWhitespace = options.AreAllEnabled(Options.IgnoreWhiteSpace);
            // Tokens are joined by a single space when IgnoreWhiteSpace is enabled, and
            // concatenated directly otherwise.
            var spaceBetweenTokens = ignoreWhitespace ? " " : "";

            var sourceTokens = result.SourceTokens?.ToList() ?? new List<ParserHelperToken>();
            var targetTokens = result.TargetTokens?.ToList() ?? new List<ParserHelperToken>();

            // Only source tokens are used for the prefix, on the assumption that both sides agree
            // before the first difference.
            var commonPrefix = GetCommonPrefix(result, sourceTokens, numContextCharacters, spaceBetweenTokens);

            var sourceSuffix = GetSuffix(result, sourceTokens, numContextCharacters, spaceBetweenTokens);
            var targetSuffix = GetSuffix(result, targetTokens, numContextCharacters, spaceBetweenTokens);

            return new TextComparisonResultSummary(
                commonPrefix + TokenAtIndex(sourceTokens, result.IndexOfFirstDifferentToken) + sourceSuffix,
                commonPrefix + TokenAtIndex(targetTokens, result.IndexOfFirstDifferentToken) + targetSuffix);
        }

        private static string TokenAtIndex(List<ParserHelperToken> tokens, int index)
        {
            // An index out of range gives an empty string. This covers the -1 of an equal result
            // and a side whose tokens end before the index.
            return index < 0 || index >= tokens.Count ?  "" : tokens[index].Value;
        }

        private static string GetSuffix(TextComparisonResult result, List<ParserHelperToken> tokens, int numContextCharacters, string spaceBetweenTokens)
        {
            var builder = new StringBuilder();
            var i = result.IndexOfFirstDifferentToken + 1;
            // The length is checked before each append, so the result can exceed the limit by one
            // token. With a limit of 5 and tokens "abc", "defg", the loop appends both and gives 7
            // characters.
            for (; builder.Length < numContextCharacters && i < tokens.Count; i++)
            {
                builder.Append(spaceBetweenTokens + tokens[i].Value);
            }
            // The ellipsis is added only when tokens remain unshown.
            if (i < tokens.Count)
            {
                builder.Append("…");
            }
            return builder.ToString();
        }

        private static string GetCommonPrefix(TextComparisonResult result, List<ParserHelperToken> sourceTokens, int numContextCharacters, string spaceBetweenTokens)
        {
            var builder = new StringBuilder();
            // Walks backwards and inserts each token at the front, which keeps the original order.
            // With index -1, i starts at -2, so the prefix is empty.
            var i = result.IndexOfFirstDifferentToken - 1;
            for (; builder.Length < numContextCharacters && i >= 0; i--)
            {
                builder.Insert(0, sourceTokens[i].Value + spaceBetweenTokens);
            }
            // The leading ellipsis means earlier source tokens were skipped.
            if (i >= 0)
            {
                builder.Insert(0, "…");
            }
            return builder.ToString();
        }
    }

    public class TextComparisonResultSummary
    {
        public TextComparisonResultSummary(string sourceSummary, string targetSummary)
        {
            SourceSummary = sourceSummary;
            TargetSummary = targetSummary;
        }

        public string SourceSummary { get; }

        public string TargetSummary { get; }
    }
}
