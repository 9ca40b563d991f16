using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SqlPrompt.Parser.Lexer
{
    /// <summary>
    /// Splits T-SQL into tokens: whitespace, comments (nested /* */), string literals, bracketed or
    /// quoted identifiers, variables, numbers, words and single symbols. Start and End are offsets
    /// in the source plus the starting shift; End is one past the last character.
    /// </summary>
    public class SqlLexer : ILexer
    {
        private readonly SqlTokens m_Tokens;
        private string m_Source = string.Empty;
        private int m_Position;
        private int m_Starting;
        private IToken m_Token;

        public SqlLexer(ServerVersion serverVersion)
        {
            ServerVersion = serverVersion;
            m_Tokens = SqlTokens.GetTokens(serverVersion);
        }

        public ServerVersion ServerVersion { get; private set; }

        public IToken Current => m_Token;

        public void SetSource(string source, int startingshift)
        {
            m_Source = source ?? string.Empty;
            m_Starting = startingshift;
            m_Position = 0;
            m_Token = null;
        }

        public IEnumerable<IToken> ReadRemainingTokens()
        {
            while (GetNext())
            {
                yield return m_Token;
            }
        }

        public bool GetNext()
        {
            if (m_Position >= m_Source.Length)
            {
                m_Token = null;
                return false;
            }
            var start = m_Position;
            var c = m_Source[start];
            int id;
            if (char.IsWhiteSpace(c))
            {
                while (m_Position < m_Source.Length && char.IsWhiteSpace(m_Source[m_Position])) m_Position++;
                id = SqlTokens.WHITESPACE;
            }
            else if (c == '-' && Peek(1) == '-')
            {
                while (m_Position < m_Source.Length && m_Source[m_Position] != '\n') m_Position++;
                id = SqlTokens.SLCOMMENT;
            }
            else if (c == '/' && Peek(1) == '*')
            {
                var depth = 0;
                do
                {
                    if (Peek(0) == '/' && Peek(1) == '*') { depth++; m_Position += 2; }
                    else if (Peek(0) == '*' && Peek(1) == '/') { depth--; m_Position += 2; }
                    else m_Position++;
                } while (depth > 0 && m_Position < m_Source.Length);
                id = SqlTokens.MLCOMMENT;
            }
            else if (c == '\'' || ((c == 'N' || c == 'n') && Peek(1) == '\''))
            {
                m_Position += c == '\'' ? 1 : 2;
                SkipQuoted('\'');
                id = SqlTokens.STRINGLITERAL;
            }
            else if (c == '[' || c == '"')
            {
                m_Position++;
                SkipQuoted(c == '[' ? ']' : '"');
                id = SqlTokens.ESCAPEDIDENTIFIER;
            }
            else if (c == '@')
            {
                m_Position++;
                SkipWord();
                id = SqlTokens.VARIABLE;
            }
            else if (char.IsDigit(c))
            {
                while (m_Position < m_Source.Length && (char.IsLetterOrDigit(m_Source[m_Position]) || m_Source[m_Position] == '.')) m_Position++;
                id = SqlTokens.CONSTANT;
            }
            else if (char.IsLetter(c) || c == '_' || c == '#')
            {
                SkipWord();
                id = m_Tokens.GetId(m_Source.Substring(start, m_Position - start));
            }
            else
            {
                m_Position++;
                id = SqlTokens.SYMBOL;
            }
            m_Token = new Token(m_Source.Substring(start, m_Position - start), id, start + m_Starting, m_Position + m_Starting);
            return true;
        }

        private char Peek(int offset)
        {
            var i = m_Position + offset;
            return i < m_Source.Length ? m_Source[i] : '\0';
        }

        private void SkipWord()
        {
            while (m_Position < m_Source.Length &&
                   (char.IsLetterOrDigit(m_Source[m_Position]) || m_Source[m_Position] == '_' || m_Source[m_Position] == '@' ||
                    m_Source[m_Position] == '#' || m_Source[m_Position] == '$'))
            {
                m_Position++;
            }
        }

        /// <summary>
        /// Moves past the closing quote; a doubled quote stands for one quote inside. An
        /// unclosed literal runs to the end of the source.
        /// </summary>
        private void SkipQuoted(char quote)
        {
            while (m_Position < m_Source.Length)
            {
                if (m_Source[m_Position] == quote)
                {
                    if (Peek(1) != quote)
                    {
                        m_Position++;
                        return;
                    }
                    m_Position++;
                }
                m_Position++;
            }
        }

        private sealed class Token : IToken
        {
            public Token(string text, int tokenId, int start, int end)
            {
                Text = text;
                TokenID = tokenId;
                Start = start;
                End = end;
            }

            public string Text { get; }
            public int TokenID { get; }
            public int Start { get; }
            public int End { get; }
            public int AnyTokenID => TokenID;
        }
    }
}
