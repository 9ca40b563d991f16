/*
 * Holds two empty lookup tables that map single characters or whole strings to SQL token types.
 */
using System.Collections.Generic;

namespace ZalriLio.Oracle.Utils
{
    public static partial class SqlKeywords
    {
        private static readonly Dictionary<char, SqlTokenType> s_Keychars = new Dictionary<char, SqlTokenType>();

        /// <summary>
        /// Internal rather than private, so code elsewhere in the assembly can reach it.
        /// </summary>
        internal static readonly Dictionary<string, SqlTokenType> s_Keywords = new Dictionary<string, SqlTokenType>();
    }
}
