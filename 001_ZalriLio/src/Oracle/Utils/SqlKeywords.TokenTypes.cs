namespace ZalriLio.Oracle.Utils
{
    public static partial class SqlKeywords
    {
        /// <summary>
        /// The words the batch-splitting contexts also match on, beyond the table: each maps to
        /// its KEYWORD_ token type unless the table already has it.
        /// </summary>
        static readonly SqlTokenType[] s_ContextKeywords =
        {
            SqlTokenType.KEYWORD_DEFINE, SqlTokenType.KEYWORD_EXCEPTION, SqlTokenType.KEYWORD_IS,
            SqlTokenType.KEYWORD_SET, SqlTokenType.KEYWORD_TRIGGER, SqlTokenType.KEYWORD_VIEW,
            SqlTokenType.KEYWORD_EDITIONABLE, SqlTokenType.KEYWORD_NONEDITIONABLE, SqlTokenType.KEYWORD_EDITIONING,
            SqlTokenType.KEYWORD_FORCE, SqlTokenType.KEYWORD_NOFORCE, SqlTokenType.KEYWORD_MATERIALIZED,
            SqlTokenType.KEYWORD_PUBLIC,
        };

        static SqlKeywords()
        {
            foreach (var type in s_ContextKeywords)
            {
                var word = type.ToString().Substring("KEYWORD_".Length);
                if (!s_Keywords.ContainsKey(word))
                    s_Keywords.Add(word, type);
            }
        }
    }
}
