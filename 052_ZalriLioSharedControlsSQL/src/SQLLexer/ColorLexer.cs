/*
 * Splits SQL text into coloring tokens, one per call to LexNextToken, reading through a shared
 * IFormattableCharSource that gives the current character and one character of lookahead. Each
 * call advances the source to a token's first character and picks the token kind from that
 * character and the next. The matching Skip or Read helper then advances until Current is the
 * token's last character. Leaving the source there lets a subclass read the token's extent after
 * the call returns and before the next call. Words are passed to SQLSpecialWords for their kind;
 * every other kind is decided here.
 */
using System;

namespace ZalriLio.Shared.Controls.SQL.SQLLexer
{
    public abstract class ColorLexer
    {
        /// <summary>
        /// Cap on the characters ReadWord collects: a longer word is still consumed whole, but only
        /// its first 1024 characters are passed on for classification.
        /// </summary>
        private const int KeepSmallWords = 1024;

        internal readonly IFormattableCharSource m_CharSource;

        protected ColorLexer(IFormattableCharSource charSource)
        {
            m_CharSource = charSource;
        }

        public WordType LexNextToken()
        {
            if (!m_CharSource.MoveNext())
                return WordType.EndOfStream;
            char c = m_CharSource.Current;
            char cNext = m_CharSource.Next;
            String text;
            switch (c)
            {
                // A run of any mix of these four characters becomes one WhiteSpace token.
                case '\r':
                case '\n':
                case ' ':
                case '\t':
                    SkipWhiteSpace();
                    return WordType.WhiteSpace;
                case '"':
                    SkipDoubleQuotedString();
                    return WordType.String;
                case '\'':
                    SkipSingleQuotedString();
                    return WordType.String;
                // A bracketed identifier, where ']]' inside stands for a literal bracket, is
                // colored Normal and is not checked as a keyword.
                case '[':
                    SkipBracketedKeyword();
                    return WordType.Normal;
            }
            if (c == 'N' && cNext == '\'')
            {
                // Steps onto the quote so the string scan starts inside the literal; N'abc' yields
                // one String token that includes the N.
                m_CharSource.MoveNext();
                SkipSingleQuotedString();
                return WordType.String;
            }
            if (c == '/' && cNext == '*')
            {
                m_CharSource.MoveNext();
                SkipMultilineComment();
                return WordType.Comment;
            }
            if (c == '-' && cNext == '-')
            {
                m_CharSource.MoveNext();
                SkipLineComment();
                return WordType.Comment;
            }
            // '.5' starts a number, but a lone '.' falls through to the Operator check. Digits are
            // caught here, so a word can never start with a digit.
            if (IsNumeral(c) || c == '.' && IsNumeral(cNext))
            {
                SkipNumber();
                return WordType.Normal;
            }
            if (IsSymbol(c))
                return WordType.Operator;
            if (IsWordCharacter(c))
            {
                text = ReadWord();
                return SQLSpecialWords.GetWordType(text);
            }
            // Any other character, such as '!' or a non-ASCII letter, becomes a one-character
            // Normal token.
            return WordType.Normal;
        }

        private static bool IsSymbol(char c)
        {
            switch (c)
            {
                case ';':
                case '(':
                case ')':
                case '+':
                case '-':
                case '*':
                case '/':
                case '<':
                case '>':
                case '=':
                case '.':
                case ',':
                case ':':
                    return true;
                default:
                    return false;
            }
        }

        private static bool IsWordCharacter(char c)
        {
            // ASCII letters, digits and '_' count as word characters. '@' also counts, because it
            // sits just below 'A' in the '@'..'Z' range, so a name like @id reads as one word.
            if (c >= 'a' && c <= 'z')
                return true;
            if (c >= '@' && c <= 'Z')
                return true;
            if (c >= '0' && c <= '9')
                return true;
            if (c == '_')
                return true;
           return false;
        }

        private static bool IsNumeral(char c)
        {
            return c >= '0' && c <= '9';
        }

        private void SkipNumber()
        {
            // Consumes digits and dots greedily, so '1.2.3' is one Normal token; an exponent such
            // as the e5 in 1e5 is lexed afterwards as a separate word.
            while (IsNumeral(m_CharSource.Next) || (m_CharSource.Next == '.'))
            {
                if (!m_CharSource.MoveNext())
                {
                    return;
                }
            }
        }

        private String ReadWord()
        {
            var textBuilder = new System.Text.StringBuilder();
            // Appends Current before checking Next, so on exit Current is the word's last
            // character.
            do
            {
                if (textBuilder.Length < KeepSmallWords)
                {
                    textBuilder.Append(m_CharSource.Current);
                }
                if (!IsWordCharacter(m_CharSource.Next))
                {
                    break;
                }
                if (!m_CharSource.MoveNext())
                {
                    textBuilder.Append(m_CharSource.Current);
                    break;
                }
            } while (true);
            return textBuilder.ToString();
        }

        /// <summary>
        /// Peeks before advancing, so the first non-blank character is left for the next token.
        /// </summary>
        private void SkipWhiteSpace()
        {
            while (true)
            {
                char next = m_CharSource.Next;
                if (next != ' ' && next != '\n' && next != '\r' && next != '\t')
                    return;
                if (!m_CharSource.MoveNext())
                    return;
            }
        }

        /// <summary>
        /// Starts on the opening quote and stops on the closing one. A doubled quote inside is
        /// skipped as an escape, so "a""b" is one token, and a string with no closing quote runs to
        /// the end of input.
        /// </summary>
        private void SkipDoubleQuotedString()
        {
            while (true)
            {
                if (!m_CharSource.MoveNext())
                    return;
                if (m_CharSource.Current == '"')
                {
                    if (m_CharSource.Next != '"')
                        return;
                    m_CharSource.MoveNext();
                }
            }
        }

        private void SkipSingleQuotedString()
        {
            while (true)
            {
                if (!m_CharSource.MoveNext())
                    return;
                if (m_CharSource.Current == '\'')
                {
                    if (m_CharSource.Next != '\'')
                        return;
                    m_CharSource.MoveNext();
                }
            }
        }

        private void SkipMultilineComment()
        {
            while (true)
            {
                if (!m_CharSource.MoveNext())
                    return;
                if (m_CharSource.Current == '*' && m_CharSource.Next == '/')
                {
                    m_CharSource.MoveNext();
                    return;
                }
                if (m_CharSource.Current == '/' && m_CharSource.Next == '*')
                {
                    m_CharSource.MoveNext();
                    SkipMultilineComment();
                }

            }
        }

        /// <summary>
        /// Ends on the line break, so the break is part of the comment. For "\r\n" the loop passes
        /// the '\r' and ends on the '\n', while a lone '\r' ends the comment by itself.
        /// </summary>
        private void SkipLineComment()
        {
            while (true)
            {
                if (!m_CharSource.MoveNext())
                    return;
                if (m_CharSource.Current == '\n')
                    return;
                if (m_CharSource.Current == '\r' && m_CharSource.Next != '\n')
                    return;
            }
        }

        private void SkipBracketedKeyword()
        {
            while (true)
            {
                if (!m_CharSource.MoveNext())
                    return;
                if (m_CharSource.Current == ']')
                {
                    if (m_CharSource.Next != ']')
                        return;
                    m_CharSource.MoveNext();
                }
            }
        }
    }
}
