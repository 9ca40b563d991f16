/*
 * Splits SQL text into a flat list of tokens, each holding its start offset, its text and a type.
 * Tokenise walks the string once with a single index: whitespace runs and words are read by helper
 * methods, while quotes, brackets and comment openers each select a small ITokenParser that reads
 * on from just after the opener and moves the shared index forward by ref. Any other character
 * becomes a one-character Normal token. Each branch starts its token where the previous one ended,
 * so the token values, joined in order as created, give back the input text exactly.
 */
namespace ZalriLio.DalbeBex.Engine
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Value alone has a setter, so after Value is changed, StartIndex still refers to the token's
    /// place in the original text.
    /// </summary>
    public struct ParserHelperToken
    {
        public ParserHelperToken(int startIndex, string value, ParserHelperTokenType type)
        {
            StartIndex = startIndex;
            Value = value;
            TokenType = type;
        }

        public int StartIndex { get; }
        public string Value { get; set; }
        public ParserHelperTokenType TokenType { get; }
    }

    internal static class ParserHelperTokeniser
    {
        private sealed class StringParser : ITokenParser
        {
            public string StartString => "'";

            public ParserHelperTokenType TokenType => ParserHelperTokenType.String;

            /// <summary>
            /// The scan starts just after the opening quote. For example, with "'it''s' x" and i at
            /// 1, the pair at 3 and 4 is skipped, the quote at 6 ends the scan, i becomes 7 and
            /// "it''s'" is returned.
            /// </summary>
            public string GetToken(string text, ref int i)
            {
                var start = i;
                while (i < text.Length)
                {
                    if (text[i] == '\'')
                    {
                        // A quote closes the string only when it is the last character or is not
                        // followed by another quote; a doubled quote is an escaped quote and is
                        // skipped whole.
                        if (i == text.Length - 1 || text[i + 1] != '\'')
                        {
                            break;
                        }
                        i += 2;
                    }
                    else
                    {
                        i++;
                    }
                }
                // If the text ends with no closing quote, the loop leaves i at text.Length,
                // nothing more is skipped, and the token runs to the end of the text.
                if (i <= text.Length - 1)
                {
                    i++; //move past the end quote
                }

                return text.Substring(start, i - start);
            }
        }

        private sealed class DoubleStringParser : ITokenParser
        {
            public string StartString => "\"";

            public ParserHelperTokenType TokenType => ParserHelperTokenType.String;

            /// <summary>
            /// Same scan as StringParser but with double quotes, so a doubled double quote stays
            /// inside the token.
            /// </summary>
            public string GetToken(string text, ref int i)
            {
                var start = i;
                while (i < text.Length)
                {
                    if (text[i] == '"')
                    {
                        if (i == text.Length - 1 || text[i + 1] != '"')
                        {
                            break;
                        }
                        i += 2;
                    }
                    else
                    {
                        i++;
                    }
                }
                if (i <= text.Length - 1)
                {
                    i++; //move past the end quote
                }

                return text.Substring(start, i - start);
            }
        }

        private sealed class MultiLineCommentParser : ITokenParser
        {
            public string StartString => "/*";

            public ParserHelperTokenType TokenType => ParserHelperTokenType.MultiLineComment;

            /// <summary>
            /// Counts nested openers found inside the comment and ends each GetToken call at -1;
            /// Tokenise creates a new parser for each comment, so every scan starts from zero.
            /// </summary>
            private int m_NestingDepth;

            public MultiLineCommentParser()
            {
                m_NestingDepth = 0;
            }

            public string GetToken(string text, ref int i)
            {
                var start = i;

                // we can now have multiple nested multiline comments
                while (m_NestingDepth >= 0)
                {
                    // we're searching for the end of a multiline comment segment
                    while (i < text.Length - 1 && (text[i] != '*' || text[i + 1] != '/'))
                    {
                        // Reading text[i + 1] stays in range because the loop only runs while i is
                        // below text.Length - 1.
                        if (text[i] == '/' && text[i + 1] == '*')
                        {
                            // we're looking at the start of a nested MultiLine comment
                            m_NestingDepth++;
                        }
                        i++;
                    }

                    // Only closers of nested comments are skipped here; the outermost closer is
                    // skipped after the loop, and only if both of its characters fit in the text.
                    if (m_NestingDepth > 0)
                    {
                        // move past the * and the / of a nested segment
                        i = Math.Min(i + 2, text.Length);
                    }

                    m_NestingDepth--;
                }

                // move past the end of the outermost comment
                if (i <= text.Length - 2)
                {
                    i += 2;
                }

                return text.Substring(start, i - start);
            }
        }

        private sealed class SingleLineCommentParser : ITokenParser
        {
            public string StartString => "--";
            public string GetToken(string text, ref int i)
            {
                var start = i;
                // The line break is left out of the token, so Tokenise reads it next as
                // whitespace.
                while (i < text.Length && text[i] != '\n' && text[i] != '\r')
                {
                    i++;
                }
                return text.Substring(start, i - start);
            }

            public ParserHelperTokenType TokenType => ParserHelperTokenType.SingleLineComment;
        }

        private sealed class BracketParser : ITokenParser
        {
            public string StartString => "[";
            public string GetToken(string text, ref int i)
            {
                var start = i;
                // The token ends at the first ']' found, and Tokenise gives it the Normal type
                // rather than String.
                while (i < text.Length)
                {
                    if (text[i] == ']')
                    {
                        break;
                    }

                    i++;
                }
                //check that i can't go past the end index
                if (i <= text.Length - 1)
                {
                    i++; //move past the end quote
                }

                return text.Substring(start, i - start);
            }

            public ParserHelperTokenType TokenType => ParserHelperTokenType.Normal;
        }

        internal interface ITokenParser
        {
            //the text that we see to identify this token.
            string StartString { get; }

            /// <summary>
            /// Gets the next token identified by StartString. Advances i past the end of the token.
            /// </summary>
            string GetToken(string text, ref int i);

            ParserHelperTokenType TokenType { get; }
        }

        /// <summary>
        /// A null input gives an empty list. Whitespace is checked first, then word characters, and
        /// only then the openers of comments, strings and brackets.
        /// </summary>
        internal static IEnumerable<ParserHelperToken> Tokenise(string strSql)
        {
            var wordList = new List<ParserHelperToken>();
            var i = 0;
            if (strSql == null)
            {
                return wordList;
            }

            while (i < strSql.Length)
            {
                var thisCharacter = strSql[i];
                // At the last character, '\0' stands in as the next character so that a final '/'
                // or '-' can't match a two-character opener.
                var nextCharacter = i == strSql.Length - 1 ? '\0' : strSql[i + 1];

                if (char.IsWhiteSpace(thisCharacter))
                {
                    var startIndex = i;
                    var blanks = GetBlanks(strSql, ref i);
                    wordList.Add(new ParserHelperToken(startIndex, blanks, ParserHelperTokenType.WhiteSpace));
                }
                else if (IsCharacterSuitableForStartOfToken(thisCharacter))
                {
                    var startIndex = i;
                    // '@' may continue a word but can't start one, so "@x" gives an '@' token
                    // followed by "x", while "a@b" is one word.
                    var word = GetWord(strSql, ref i);
                    wordList.Add(new ParserHelperToken(startIndex, word, GetTokenType(word)));
                }
                else
                {
                    ITokenParser tokenParser = null;

                    if (thisCharacter == '/' && nextCharacter == '*')
                    {
                        tokenParser = new MultiLineCommentParser();
                    }
                    else if (thisCharacter == '-' && nextCharacter == '-')
                    {
                        tokenParser = new SingleLineCommentParser();
                    }
                    else if (thisCharacter == '\'')
                    {
                        tokenParser = new StringParser();
                    }
                    else if (thisCharacter == '[')
                    {
                        tokenParser = new BracketParser();
                    }
                    else if (thisCharacter == '"')
                    {
                        tokenParser = new DoubleStringParser();
                    }

                    if (tokenParser != null)
                    {
                        var startIndex = i;
                        // The opener is consumed here and GetToken returns only the text after it,
                        // so the opener is prepended again; StartIndex points at the opener
                        // itself.
                        i += tokenParser.StartString.Length;
                        wordList.Add(new ParserHelperToken(startIndex, tokenParser.StartString + tokenParser.GetToken(strSql, ref i), tokenParser.TokenType));
                    }
                    else
                    {
                        // Any other character, such as a lone '-', '(' or ',', becomes its own
                        // one-character token.
                        wordList.Add(new ParserHelperToken(i, thisCharacter.ToString(), ParserHelperTokenType.Normal));
                        i++;
                    }
                }
            }

            return wordList;
        }

        private static ParserHelperTokenType GetTokenType(string word)
        {
            // "CREATE", in any letter case, is the only word given the Keyword type.
            if (word.Equals("CREATE", StringComparison.InvariantCultureIgnoreCase))
            {
                return ParserHelperTokenType.Keyword;
            }

            return ParserHelperTokenType.Normal;
        }

        private static string GetBlanks(string text, ref int i)
        {
            var start = i;
            // The first character is already known to be whitespace, so it is taken before the
            // loop tests the ones after it.
            i++; 
			while (i < text.Length && char.IsWhiteSpace(text[i]))
			{
				i++;
			}

			return text.Substring(start, i - start);
		}

		private static bool IsCharacterSuitableForStartOfToken(char c)
		{
			return char.IsLetterOrDigit(c) || c == '#' || c == '$' || c == '_';
		}

		private static bool IsCharacterSuitableForMiddleOrEndOfToken(char c)
		{
			return char.IsLetterOrDigit(c) || c == '#' || c == '$' || c == '_' || c == '@';
		}

		private static string GetWord(string text, ref int i)
		{
            var start = i;

            // A do-while is used because Tokenise has already checked the first character with the
            // stricter start-of-token test.
            do
            {
                i++;
            }
            while (i < text.Length && IsCharacterSuitableForMiddleOrEndOfToken(text[i]));
			return text.Substring(start, i - start);
		}
	}
}
