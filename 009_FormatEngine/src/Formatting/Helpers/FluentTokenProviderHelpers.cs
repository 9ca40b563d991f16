/*
 * Extension methods that create FluentTokenProvider cursors over a fragment's script token stream.
 * The variants differ only in start index, direction, and whether the walk is held to the
 * fragment. Starting at the fragment's first or last token, or one step outside it, gives the
 * forward, reversed, before and after views. The list overloads take their bounds from the first
 * and last fragment. The token-anchored variants find the token by binary search over the stream
 * and start one position past it in the chosen direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.RuleCollection.Fluent;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Helpers
{
    internal static class FluentTokenProviderHelpers
    {
        /// <summary>
        /// The third argument is true for every backward-walking provider here. The fourth is true
        /// only for the views that stay inside the fragment, and the token variants pass it through
        /// as constrained.
        /// </summary>
        public static IFluentTokenProvider GetTokens(this TSqlFragment fragment)
            => new FluentTokenProvider(fragment, fragment.FirstTokenIndex, false, true);
        /// <summary>
        /// The list overloads need a non-empty list, because First() and Last() throw on an empty
        /// one.
        /// </summary>
        public static IFluentTokenProvider GetTokens<TFragment>(this IList<TFragment> fragments)
            where TFragment : TSqlFragment
            => new FluentTokenProvider(fragments.AsFragments(), fragments.First().FirstTokenIndex,
                false, true);

        public static IFluentTokenProvider GetTokensReversed(this TSqlFragment fragment)
            => new FluentTokenProvider(fragment, fragment.LastTokenIndex, true, true);
        public static IFluentTokenProvider GetTokensReversed<TFragment>(this IList<TFragment> fragments)
            where TFragment : TSqlFragment
        {
            return new FluentTokenProvider(fragments.AsFragments(), fragments.Last().LastTokenIndex,
                true, true);
        }
        public static IFluentTokenProvider GetTokensBeforeFragment(this TSqlFragment fragment)
            => new FluentTokenProvider(fragment, fragment.FirstTokenIndex - 1, true, false);

        public static IFluentTokenProvider GetTokensBeforeFragment<TFragment>(this IList<TFragment> fragments)
            where TFragment : TSqlFragment
            => new FluentTokenProvider(fragments.AsFragments(), fragments.First().FirstTokenIndex - 1,
                true, false);

        public static IFluentTokenProvider GetTokensAfterFragment(this TSqlFragment fragment)
            => new FluentTokenProvider(fragment, fragment.LastTokenIndex + 1, false, false);

        public static IFluentTokenProvider GetTokensAfterFragment<TFragment>(this IList<TFragment> fragments)
            where TFragment : TSqlFragment
            => new FluentTokenProvider(fragments.AsFragments(), fragments.Last().LastTokenIndex + 1,
                false, false);

        public static IFluentTokenProvider GetTokensBeforeToken(this TSqlFragment fragment, TSqlParserToken token, bool constrained = false)
        {
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }
            // Finds the token's position with the token comparer's binary search, then starts one
            // step back.
            return new FluentTokenProvider(fragment, fragment.ScriptTokenStream.BinaryIndexOf(token) - 1, true, constrained);
        }

        public static IFluentTokenProvider GetTokensBeforeToken(this TSqlFragment fragment, TSqlTokenType tokenType, bool constrained = false)
        {
            // Anchors on the last token of that type, found by walking from the fragment's end.
            var token = fragment.GetTokensReversed().FirstTokenOfType(tokenType);
            return fragment.GetTokensBeforeToken(token, constrained);
        }

        public static IFluentTokenProvider GetTokensAfterToken(this TSqlFragment fragment, TSqlTokenType tokenType, bool constrained = false)
        {
            // Anchors on the first token of that type from the fragment's start.
            var token = fragment.GetTokens().FirstTokenOfType(tokenType);
            return fragment.GetTokensAfterToken(token, constrained);
        }

        public static IFluentTokenProvider GetTokensAfterToken(this TSqlFragment fragment, string identifierText, bool constrained = false)
        {
            // Anchors on the first identifier token matching the given text.
            var token = fragment.GetTokens().FirstIdentifierToken(identifierText);
            return fragment.GetTokensAfterToken(token, constrained);
        }

        public static IFluentTokenProvider GetTokensAfterToken(this TSqlFragment fragment, TSqlParserToken token, bool constrained = false)
        {
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }
            return new FluentTokenProvider(fragment, fragment.ScriptTokenStream.BinaryIndexOf(token) + 1, false, constrained);
        }
    }
}
