/*
 * Extension methods over ScriptDom tokens and fragments that the formatter uses to build token
 * ranges, locate parentheses, classify tokens by type or identifier text, walk the tokens between
 * two points, and measure line distance and printed length. Most range finders return null rather
 * than throwing when a token is missing, so their results chain with the null-tolerant If*
 * filters. TokensBetween drops whitespace and end-of-file tokens through ShouldOutputToken, and
 * IsCommentTag defers to FormattingCommentTagFactory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.CommentTags;
using Format.Engine.Formatting.Printing;
using Format.Engine.Formatting.RuleCollection;

namespace Format.Engine.Formatting.Helpers
{
    static class TSqlTokenHelpers
    {
        /// <summary>
        /// The anchor is given the token's text length, for example 6 for SELECT.
        /// </summary>
        internal static TokenAnchor AsAlignmentPoint(this TSqlParserToken token)
        {
            return new TokenAnchor(token, token.Text.Length);
        }

        /// <summary>
        /// Upcasts a typed sequence into a materialised list of the base fragment type. OfType also
        /// drops null entries.
        /// </summary>
        public static IList<TSqlFragment> AsFragments<TFragment>(this IEnumerable<TFragment> fragments)
            where TFragment : TSqlFragment
        {
            return fragments.OfType<TSqlFragment>().ToList();
        }

        /// <summary>
        /// The range runs from the first token to the last, comments included. Fragments for which
        /// HasTokenInformation is false give TokenRange.Empty instead of throwing.
        /// </summary>
        public static TokenRange AsTokenRange(this TSqlFragment fragment)
        {
            if (!FragmentHelpers.HasTokenInformation(fragment))
                return TokenRange.Empty;
            return new TokenRange(fragment.GetTokens().FirstTokenOfAnyTypeIncludingComments, fragment.GetTokensReversed().FirstTokenOfAnyTypeIncludingComments);
        }

        /// <summary>
        /// Unlike the fragment overloads, null or empty input throws here instead of returning
        /// Empty.
        /// </summary>
        public static TokenRange AsTokenRange(this List<TSqlParserToken> tokens)
        {
            if (tokens == null)
                throw new ArgumentNullException("tokens");
            if (tokens.Count == 0)
                throw new ArgumentException("Value cannot be an empty collection.", "tokens");
            return new TokenRange(tokens.First(), tokens.Last());
        }

        /// <summary>
        /// An empty sequence gives Empty. Otherwise the range runs from the first token of the
        /// combined fragments to the last, comments included.
        /// </summary>
        public static TokenRange AsTokenRange<TFragment>(this IEnumerable<TFragment> fragments)
            where TFragment : TSqlFragment
        {
            var fragmentList = fragments.AsFragments();
            if (!fragmentList.Any())
                return TokenRange.Empty;
            return new TokenRange(
                fragmentList.GetTokens().FirstTokenOfAnyTypeIncludingComments,
                fragmentList.GetTokensReversed().FirstTokenOfAnyTypeIncludingComments
            );
        }

        /// <summary>
        /// Whitespace and end-of-file tokens have nothing to print. Every other type, comments
        /// included, counts as output.
        /// </summary>
        public static bool ShouldOutputToken(this TSqlParserToken token)
        {
            return !(token.TokenType == TSqlTokenType.WhiteSpace || token.TokenType == TSqlTokenType.EndOfFile);
        }

        /// <summary>
        /// Looks outside the fragment, for an opening parenthesis among the tokens before it and a
        /// closing one among the tokens after it. The result is null unless both are found.
        /// </summary>
        public static TokenRange SurroundingParentheses(this TSqlFragment fragment)
        {
            TSqlParserToken start = fragment.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.LeftParenthesis);
            TSqlParserToken end = fragment.GetTokensAfterFragment().FirstTokenOfType(TSqlTokenType.RightParenthesis);

            if (start == null || end == null)
            {
                return null;
            }

            return new TokenRange(start, end);
        }

        /// <summary>
        /// Both searches scan the fragment backwards, so this picks the last '(' and the last ')'.
        /// For example, in f(a) g(b) it returns the parentheses around b.
        /// </summary>
        public static TokenRange FinalParentheses(this TSqlFragment fragment)
        {
            TSqlParserToken start = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.LeftParenthesis);
            TSqlParserToken end = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.RightParenthesis);

            if (start == null || end == null)
            {
                return null;
            }

            return new TokenRange(start, end);
        }

        /// <summary>
        /// Takes the first '(' in the fragment and then the first ')' after it. For example, in
        /// f(a) g(b) it spans (a).
        /// </summary>
        public static TokenRange FirstParentheses(this TSqlFragment fragment)
        {
            TSqlParserToken start = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.LeftParenthesis);
            TSqlParserToken end = fragment.GetTokensAfterToken(start, false).FirstTokenOfType(TSqlTokenType.RightParenthesis);

            if (start == null || end == null)
            {
                return null;
            }

            return new TokenRange(start, end);
        }

        public static TokenRange SurroundingParentheses<TFragment>(this IList<TFragment> fragments)
            where TFragment : TSqlFragment
        {
            TSqlParserToken start = fragments.GetTokensBeforeFragment().FirstTokenOfType(TSqlTokenType.LeftParenthesis);
            TSqlParserToken end = fragments.GetTokensAfterFragment().FirstTokenOfType(TSqlTokenType.RightParenthesis);

            if (start == null || end == null)
            {
                return null;
            }

            return new TokenRange(start, end);
        }

        /// <summary>
        /// Takes the first '(' scanning forward and the first ')' scanning backward, giving the
        /// widest pair. For example, in (a) + (b) it spans from the '(' before a to the ')' after
        /// b.
        /// </summary>
        public static TokenRange ContainingParentheses(this TSqlFragment fragment)
        {
            TSqlParserToken start = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.LeftParenthesis);
            TSqlParserToken end = fragment.GetTokensReversed().FirstTokenOfType(TSqlTokenType.RightParenthesis);

            if (start == null || end == null)
            {
                return null;
            }

            return new TokenRange(start, end);
        }

        /// <summary>
        /// Each end is replaced by the first token, comments included, that donorFragment yields
        /// after the start and before the end. The result is null if either lookup finds nothing.
        /// </summary>
        public static TokenRange ContractRange(this TokenRange tokenRange, TSqlFragment donorFragment)
        {
            TSqlParserToken start = donorFragment.GetTokensAfterToken(tokenRange.Start, false).FirstTokenOfAnyTypeIncludingComments;
            TSqlParserToken end = donorFragment.GetTokensBeforeToken(tokenRange.End, false).FirstTokenOfAnyTypeIncludingComments;

            if (start == null || end == null)
            {
                return null;
            }

            return new TokenRange(start, end);
        }

        /// <summary>
        /// A token whose Offset is -1 counts as empty. Any real position is zero or more.
        /// </summary>
        public static bool IsEmpty(this TSqlParserToken token)
        {
            return (token.Offset == -1);
        }

        public static bool IsIdentifier(this TSqlParserToken token)
        {
            return (token.TokenType == TSqlTokenType.QuotedIdentifier ||
                    token.TokenType == TSqlTokenType.Identifier);
        }

        public static bool IsNumber(this TSqlParserToken token)
        {
            return (token.TokenType == TSqlTokenType.Numeric ||
                    token.TokenType == TSqlTokenType.Integer);
        }

        public static bool IsComment(this TSqlParserToken token)
        {
            return (token.TokenType == TSqlTokenType.MultilineComment ||
                    token.TokenType == TSqlTokenType.SingleLineComment);
        }

        /// <summary>
        /// Null-tolerant filter that returns the token itself for either comment kind and null
        /// otherwise, so it can end a chain of lookups.
        /// </summary>
        public static TSqlParserToken IfComment(this TSqlParserToken token)
        {
            if (token == null)
                return null;

            return (token.TokenType == TSqlTokenType.MultilineComment ||
                    token.TokenType == TSqlTokenType.SingleLineComment) ? token : null;
        }

        /// <summary>
        /// These token types may hold line breaks in their own text, which LineDifference has to
        /// account for.
        /// </summary>
        public static bool CanContainNewLines(this TSqlParserToken token)
        {
            return (
                       token.IsOfType(TSqlTokenType.MultilineComment) ||
                       token.IsOfType(TSqlTokenType.AsciiStringLiteral) ||
                       token.IsOfType(TSqlTokenType.UnicodeStringLiteral) ||
                       token.IsOfType(TSqlTokenType.AsciiStringOrQuotedIdentifier))
                   || token.IsOfType(TSqlTokenType.QuotedIdentifier);
        }

        public static bool IsCommentTag(this TSqlParserToken token)
        {
            return FormattingCommentTagFactory.TryGetFormattingCommentTag(token) != null;
        }

        public static bool IsOfType(this TSqlParserToken token, TSqlTokenType tokenType)
        {
            return token.TokenType == tokenType;
        }

        public static bool IsOfType(this TSqlParserToken token, params TSqlTokenType[] tokenTypes)
        {
            return tokenTypes.Contains(token.TokenType);
        }

        /// <summary>
        /// Compares the text after StripSquareBrackets, ignoring case. Tokens that are neither
        /// identifiers nor quoted identifiers never match.
        /// </summary>
        public static bool IsOfType(this TSqlParserToken token, params string[] identifiers)
        {
            string identifier = token.Text.StripSquareBrackets();
            return token.IsIdentifier() && identifiers.Contains(identifier, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A ')', ';' or ',' token counts as closing.
        /// </summary>
        public static bool IsClosingToken(this TSqlParserToken token)
        {
            return (token.TokenType == TSqlTokenType.RightParenthesis ||
                    token.TokenType == TSqlTokenType.Semicolon) ||
                    token.TokenType == TSqlTokenType.Comma;
        }

        /// <summary>
        /// Matches a percent sign, or one of the identifiers KB, MB, GB or TB in any case, as in 10
        /// MB.
        /// </summary>
        public static bool IsUnit(this TSqlParserToken token)
        {
            if (token.TokenType == TSqlTokenType.PercentSign)
                return true;

            if (token.TokenType != TSqlTokenType.Identifier)
                return false;

            switch (token.Text.ToUpper())
            {
                case "KB":
                case "MB":
                case "GB":
                case "TB":
                    return true;
            }

            return false;
        }

        public static TSqlParserToken IfOfType(this TSqlParserToken token, params TSqlTokenType[] tokenType)
        {
            if (token == null)
                return null;

            return tokenType.Contains(token.TokenType) ? token : null;
        }

        /// <summary>
        /// Unlike IsOfType with strings, only plain Identifier tokens qualify, so QuotedIdentifier
        /// tokens give null.
        /// </summary>
        public static TSqlParserToken IfOfType(this TSqlParserToken token, params string[] identifiers)
        {
            if (token == null)
                return null;

            if (token.TokenType != TSqlTokenType.Identifier)
                return null;

            string identifier = token.Text.StripSquareBrackets();
            return identifiers.Contains(identifier, StringComparer.OrdinalIgnoreCase) ? token : null;
        }

        public static TSqlParserToken IfWithinFragment(this TSqlParserToken token, TSqlFragment fragment)
        {
            if (token == null)
                return null;

            if (fragment == null)
                return null;

            // The offset check is inclusive at both ends. For example, if the fragment's first
            // token is at 10 and its last at 40, a token at 40 is kept and one at 41 gives null.
            if (fragment.ScriptTokenStream[fragment.FirstTokenIndex].Offset <= token.Offset && token.Offset <= fragment.ScriptTokenStream[fragment.LastTokenIndex].Offset)
                return token;

            return null;
        }

        /// <summary>
        /// Lazily yields the printable tokens after start, stopping at end. A start not found by
        /// BinaryIndexOf yields nothing, and if end is never met the walk runs to the end of the
        /// list.
        /// </summary>
        public static IEnumerable<TSqlParserToken> TokensBetween(this IList<TSqlParserToken> tokens, 
            TSqlParserToken start, TSqlParserToken end, bool includeStart = false, bool includeEnd = false)
        {
            int index = tokens.BinaryIndexOf(start);

            if (index == -1)
            {
                yield break;
            }

            var current = tokens[index];

            // With includeStart, start is yielded even when it is whitespace, because this check
            // skips ShouldOutputToken.
            if (includeStart)
            {
                yield return current;
            }

            // When start is also end, the loop below is skipped and the token is handled here.
            if (current == end)
            {
                if (current.ShouldOutputToken() && includeEnd)
                {
                    yield return current;
                }

                yield break;
            }

            for (int i = index + 1; i < tokens.Count; ++i)
            {
                current = tokens[i];
                if (current == end)
                {
                    if (current.ShouldOutputToken() && includeEnd)
                    {
                        yield return current;
                    }

                    yield break;
                }

                // Whitespace and end-of-file tokens between start and end are skipped.
                if (current.ShouldOutputToken())
                {
                    yield return current;
                }
            }
        }

        public static int LineDifference(this TSqlParserToken firstToken, TSqlParserToken secondToken)
        {
            if (secondToken.CanContainNewLines())
            {
                int secondTokenNewLines = StringHelpers.NumberOfNewLines(secondToken.Text);
                return (firstToken.Line - secondToken.Line) - secondTokenNewLines;
            }

            return firstToken.Line - secondToken.Line;
        }

        /// <summary>
        /// Adds each token's length plus one for each required space, and returns true as soon as
        /// the total exceeds characterCount or a newline is required between two tokens. For
        /// example, with a limit of 10, SELECT gives 6 and then a spaced col gives 6 + 3 + 1 = 10,
        /// which is not over.
        /// </summary>
        public static bool IsLengthOverCharacterCount(this IEnumerable<TSqlParserToken> tokens, 
            TokenWhitespaceSeparationRules tokenWhitespaceSeparationRules, int characterCount)
        {
            int length = 0;
            TSqlParserToken previousToken = null;

            foreach (var token in tokens)
            {
                length += token.Text.Length;

                // On the first token previousToken is still null, so the separation rules decide
                // whether a leading space is counted.
                if (tokenWhitespaceSeparationRules.ShouldHaveSpaceBetween(previousToken, token))
                    ++length;

                if (length > characterCount || tokenWhitespaceSeparationRules.ShouldHaveNewLineBetween(previousToken, token))
                    return true;

                previousToken = token;
            }

            return false;
        }
    }
}
