using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SqlPrompt.Parser.Lexer
{
    /// <summary>
    /// Token ids of one server version. The token classes have fixed ids; every word gets its own
    /// id, the same for any casing, so a keyword's id is its word's id (GetId("CREATE")).
    /// </summary>
    public class SqlTokens
    {
        public const int EOF = 0;
        public const int VARIABLE = 1;
        public const int ESCAPEDIDENTIFIER = 25;
        public const int STRINGLITERAL = 27;
        public const int SLCOMMENT = 30;
        public const int MLCOMMENT = 31;
        public const int CONSTANT = 33;
        public const int WHITESPACE = 34;
        public const int SYMBOL = 35;
        private const int KEYWORDSECTION = 40;

        private static readonly Dictionary<ServerVersion, SqlTokens> s_Tokens = new Dictionary<ServerVersion, SqlTokens>();
        private readonly Dictionary<string, int> m_Ids = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        public static SqlTokens GetTokens(ServerVersion serverVersion)
        {
            lock (s_Tokens)
            {
                SqlTokens tokens;
                if (!s_Tokens.TryGetValue(serverVersion, out tokens))
                {
                    tokens = new SqlTokens();
                    s_Tokens.Add(serverVersion, tokens);
                }
                return tokens;
            }
        }

        public int GetId(string word)
        {
            lock (m_Ids)
            {
                int id;
                if (!m_Ids.TryGetValue(word, out id))
                {
                    id = KEYWORDSECTION + m_Ids.Count + 1;
                    m_Ids.Add(word, id);
                }
                return id;
            }
        }
    }
}
