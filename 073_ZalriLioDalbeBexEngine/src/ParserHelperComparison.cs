using System;
using System.Collections.Generic;
using System.Linq;
using antlr;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Compares SQL texts token by token (<see cref="ParserHelperTokeniser"/>). Whitespace and
    /// comment tokens are left out when the options ignore them; the other tokens compare under
    /// the options' case rule.
    /// </summary>
    internal static class ParserHelper
    {
        internal static TextComparisonResult TextEqual(string text1, string text2, Options options)
        {
            var tokens1 = SignificantTokens(text1, options);
            var tokens2 = SignificantTokens(text2, options);
            for (int i = 0; i < Math.Max(tokens1.Count, tokens2.Count); i++)
            {
                if (i >= tokens1.Count || i >= tokens2.Count || !Utils.IdenticalStrings(tokens1[i].Value, tokens2[i].Value, options))
                    return TextComparisonResult.FromDifferentResult(tokens1, tokens2, i);
            }
            return TextComparisonResult.FromEqualResult(tokens1, tokens2);
        }

        /// <summary>
        /// The server stores defaults and computed columns wrapped in parentheses ("((0))"); the
        /// parentheses around the whole text do not count.
        /// </summary>
        internal static bool TextEqualWithExtraParantheses(string text1, string text2, Options options)
        {
            return TextEqual(Utils.StripParentheses(text1), Utils.StripParentheses(text2), options).Equal;
        }

        /// <summary>
        /// Parses a piece of SQL that stands inside a statement, such as "dbo.f (1)", as one
        /// expression and gives its tree. Text that does not parse gives an empty node, whose
        /// Type matches no node type.
        /// </summary>
        internal static AST GetAstOrDefaultForTextSubClause(string text)
        {
            IStructureParser parser = StandardFactory.CreateParseStream(text, LexerOptions.Defaults);
            try
            {
                parser.parseExpression();
            }
            catch (ANTLRException)
            {
                return new Element();
            }
            return parser.getAST() ?? new Element();
        }

        private static List<ParserHelperToken> SignificantTokens(string text, Options options)
        {
            bool ignoreWhiteSpace = options.AreAllEnabled(Options.IgnoreWhiteSpace);
            bool ignoreComments = options.AreAllEnabled(Options.IgnoreComments);
            return ParserHelperTokeniser.Tokenise(text).Where(t =>
                !(ignoreWhiteSpace && t.TokenType == ParserHelperTokenType.WhiteSpace) &&
                !(ignoreComments && (t.TokenType == ParserHelperTokenType.SingleLineComment || t.TokenType == ParserHelperTokenType.MultiLineComment))).ToList();
        }
    }
}
