/*
 * Lookup tables that map single punctuation characters and reserved words to SqlTokenType values,
 * with typed wrappers for the ways callers query them. Both tables are static and are filled once
 * when the type initializes. The word table compares case-insensitively and the character table
 * compares exactly. Callers can test membership, fall back to a default, or demand a match and get
 * an exception for an unknown word.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZalriLio.Shared.Utils.ExtensionMethods;

namespace ZalriLio.Oracle.Utils
{
    public static partial class SqlKeywords
    {
        /// <summary>
        /// Each key is one punctuation character matched exactly; letters, digits, quotes and
        /// whitespace have no entry, so lookups for them fail. The collection initializer calls
        /// Add, so listing the same character twice would throw while the type initializes and make
        /// every member of this class unusable.
        /// </summary>
        static readonly Dictionary<char, SqlTokenType> s_Keychars = new Dictionary<char, SqlTokenType>
	    {
		    {',', SqlTokenType.COMMA},
		    {'.', SqlTokenType.DOT},
		    {'(', SqlTokenType.LPAREN},
		    {')', SqlTokenType.RPAREN},
		    {'{', SqlTokenType.LBRACE},
		    {'}', SqlTokenType.RBRACE},
		    {'=', SqlTokenType.EQ},
		    {'<', SqlTokenType.LT},
		    {'>', SqlTokenType.GT},
		    {'&', SqlTokenType.AMP},
		    {'!', SqlTokenType.BANG},
		    {'|', SqlTokenType.PIPE},
		    {';', SqlTokenType.SEMICOLON},
		    {'*', SqlTokenType.STAR},
		    {'/', SqlTokenType.SLASH},
		    {'+', SqlTokenType.PLUS},
		    {'-', SqlTokenType.DASH},
		    {'^', SqlTokenType.HAT},
		    {'%', SqlTokenType.PERCENT}
	    };
        /// <summary>
        /// InvariantCultureIgnoreCase makes "select", "Select" and "SELECT" all return
        /// KEYWORD_SELECT. The same comparer means two entries that differ only in case count as
        /// duplicates, and a duplicate here throws during type initialization. Not every value
        /// carries the KEYWORD_ prefix: for example "TO", "ASC" and "BLOB" map to TO, ASC and BLOB.
        /// </summary>
        internal static readonly Dictionary<string, SqlTokenType> s_Keywords = new Dictionary<string, SqlTokenType>(StringComparer.InvariantCultureIgnoreCase)
	    {
		    {"DELETE", SqlTokenType.KEYWORD_DELETE},
		    {"FROM", SqlTokenType.KEYWORD_FROM},
		    {"USING", SqlTokenType.KEYWORD_USING},
		    {"WHERE", SqlTokenType.KEYWORD_WHERE},
		    {"COPY", SqlTokenType.KEYWORD_COPY},
		    {"CREATE", SqlTokenType.KEYWORD_CREATE},
		    {"USER", SqlTokenType.KEYWORD_USER},
		    {"TABLE", SqlTokenType.KEYWORD_TABLE},
		    {"NOT", SqlTokenType.KEYWORD_NOT},
		    {"NULL", SqlTokenType.KEYWORD_NULL},
		    {"CONSTRAINT", SqlTokenType.KEYWORD_CONSTRAINT},
		    {"PRIMARY", SqlTokenType.KEYWORD_PRIMARY},
		    {"KEY", SqlTokenType.KEYWORD_KEY},
		    {"FOREIGN", SqlTokenType.KEYWORD_FOREIGN},
		    {"REFERENCES", SqlTokenType.KEYWORD_REFERENCES},
		    {"INDEX", SqlTokenType.KEYWORD_INDEX},
		    {"ON", SqlTokenType.KEYWORD_ON},
		    {"ALTER", SqlTokenType.KEYWORD_ALTER},
		    {"DISABLE", SqlTokenType.KEYWORD_DISABLE},
		    {"DROP", SqlTokenType.KEYWORD_DROP},
		    {"ENABLE", SqlTokenType.KEYWORD_ENABLE},
		    {"ARCHIVE", SqlTokenType.KEYWORD_ARCHIVE},
		    {"GRANT", SqlTokenType.KEYWORD_GRANT},
		    {"HELP", SqlTokenType.KEYWORD_HELP},
		    {"INSERT", SqlTokenType.KEYWORD_INSERT},
		    {"INTO", SqlTokenType.KEYWORD_INTO},
		    {"SELECT", SqlTokenType.KEYWORD_SELECT},
		    {"UPDATE", SqlTokenType.KEYWORD_UPDATE},
		    {"REVOKE", SqlTokenType.KEYWORD_REVOKE},
		    {"TRUNCATE", SqlTokenType.KEYWORD_TRUNCATE},
		    {"COMMIT", SqlTokenType.KEYWORD_COMMIT},
		    {"ROLLBACK", SqlTokenType.KEYWORD_ROLLBACK},
		    {"SAVEPOINT", SqlTokenType.KEYWORD_SAVEPOINT},
		    {"SHUTDOWN", SqlTokenType.KEYWORD_SHUTDOWN},
		    {"START", SqlTokenType.KEYWORD_START},
		    {"STARTUP", SqlTokenType.KEYWORD_STARTUP},
		    {"TO", SqlTokenType.TO},
		    {"UNTIL", SqlTokenType.KEYWORD_UNTIL},
		    {"VALUES", SqlTokenType.KEYWORD_VALUES},
		    {"ORDER", SqlTokenType.KEYWORD_ORDER},
		    {"BY", SqlTokenType.KEYWORD_BY},
		    {"GROUP", SqlTokenType.KEYWORD_GROUP},
		    {"BEGIN", SqlTokenType.KEYWORD_BEGIN},
		    {"END", SqlTokenType.KEYWORD_END},
		    {"IF", SqlTokenType.KEYWORD_IF},
		    {"THEN", SqlTokenType.KEYWORD_THEN},
		    {"ELSE", SqlTokenType.KEYWORD_ELSE},
		    {"EXECUTE", SqlTokenType.KEYWORD_EXECUTE},
		    {"IMMEDIATE", SqlTokenType.KEYWORD_IMMEDIATE},
		    {"FUNCTION", SqlTokenType.KEYWORD_FUNCTION},
		    {"PROCEDURE", SqlTokenType.KEYWORD_PROCEDURE},
		    {"PACKAGE", SqlTokenType.KEYWORD_PACKAGE},
		    {"BODY", SqlTokenType.KEYWORD_BODY},
		    {"TYPE", SqlTokenType.KEYWORD_TYPE},
		    {"RETURN", SqlTokenType.KEYWORD_RETURN},
		    {"BFILE", SqlTokenType.BFILE},
		    {"BLOB", SqlTokenType.BLOB},
		    {"CLOB", SqlTokenType.CLOB},
		    {"NUMBER", SqlTokenType.NUMBER},
		    {"CHAR", SqlTokenType.CHAR},
		    {"DATE", SqlTokenType.DATE},
		    {"INCREMENT", SqlTokenType.KEYWORD_INCREMENT},
		    {"MINVALUE", SqlTokenType.KEYWORD_MINVALUE},
		    {"MAXVALUE", SqlTokenType.KEYWORD_MAXVALUE},
		    {"CYCLE", SqlTokenType.KEYWORD_CYCLE},
		    {"NOCYCLE", SqlTokenType.KEYWORD_NOCYCLE},
		    {"CACHE", SqlTokenType.KEYWORD_CACHE},
		    {"NOCACHE", SqlTokenType.KEYWORD_NOCACHE},
		    {"SEQUENCE", SqlTokenType.KEYWORD_SEQUENCE},
		    {"DECLARE", SqlTokenType.KEYWORD_DECLARE},
		    {"LOCK", SqlTokenType.KEYWORD_LOCK},
		    {"WAIT", SqlTokenType.KEYWORD_WAIT},
		    {"AS", SqlTokenType.KEYWORD_AS},
		    {"CASE", SqlTokenType.KEYWORD_CASE},
		    {"COLLECT", SqlTokenType.KEYWORD_COLLECT},
		    {"CUBE", SqlTokenType.KEYWORD_CUBE},
		    {"GROUPING", SqlTokenType.KEYWORD_GROUPING},
		    {"ROLLUP", SqlTokenType.KEYWORD_ROLLUP},
		    {"SETS", SqlTokenType.KEYWORD_SETS},
		    {"FOR", SqlTokenType.KEYWORD_FOR},
		    {"LOOP", SqlTokenType.KEYWORD_LOOP},
		    {"CONTINUE", SqlTokenType.KEYWORD_CONTINUE},
		    {"CLOSE", SqlTokenType.KEYWORD_CLOSE},
		    {"NULLIF", SqlTokenType.KEYWORD_NULLIF},
		    {"OPEN", SqlTokenType.KEYWORD_OPEN},
		    {"REF", SqlTokenType.KEYWORD_REF},
		    {"RETURNING", SqlTokenType.KEYWORD_RETURNING},
		    {"REVERSE", SqlTokenType.KEYWORD_REVERSE},
		    {"VARRAY", SqlTokenType.KEYWORD_VARRAY},
		    {"VARYING", SqlTokenType.KEYWORD_VARYING},
		    {"REPLACE", SqlTokenType.KEYWORD_REPLACE},
		    {"OR", SqlTokenType.KEYWORD_OR},
		    {"AUTHID", SqlTokenType.KEYWORD_AUTHID},
		    {"CURRENT_USER", SqlTokenType.KEYWORD_CURRENT_USER},
		    {"DEFINER", SqlTokenType.KEYWORD_DEFINER},
		    {"LEVEL", SqlTokenType.KEYWORD_LEVEL},
		    {"CHECK", SqlTokenType.KEYWORD_CHECK},
		    {"SOME", SqlTokenType.KEYWORD_SOME},
		    {"EVERY", SqlTokenType.KEYWORD_EVERY},
		    {"UNION", SqlTokenType.KEYWORD_UNION},
		    {"ALL", SqlTokenType.KEYWORD_ALL},
		    {"JOIN", SqlTokenType.KEYWORD_JOIN},
		    {"MINUS", SqlTokenType.KEYWORD_MINUS},
		    {"INTERSECT", SqlTokenType.KEYWORD_INTERSECT},
		    {"ANY", SqlTokenType.KEYWORD_ANY},
		    {"ASC", SqlTokenType.ASC},
		    {"DESC", SqlTokenType.DESC},
		    {"MOD", SqlTokenType.KEYWORD_MOD},
		    {"DEFAULT", SqlTokenType.KEYWORD_DEFAULT},
		};
        /// <summary>
        /// Both properties hand out the static dictionaries themselves rather than copies, so a
        /// change made through either one affects every lookup in this class.
        /// </summary>
        public static Dictionary<string, SqlTokenType> Keywords { get { return s_Keywords; } }
        public static Dictionary<char, SqlTokenType> KeyChars { get { return s_Keychars; } }

        /// <summary>
        /// Uses the case-insensitive word table; a null word makes Dictionary.TryGetValue throw
        /// ArgumentNullException rather than return false.
        /// </summary>
        public static bool TryGetValue(string word, out SqlTokenType sqlTokenType)
        {
            return s_Keywords.TryGetValue(word, out sqlTokenType);
        }

        /// <summary>
        /// Passes the caller's fallback through to the GetValueOrDefault extension on the word
        /// table, so the same case-insensitive matching applies.
        /// </summary>
        public static SqlTokenType GetValueOrDefault(string word, SqlTokenType defaultValue)
        {
            return s_Keywords.GetValueOrDefault(word, defaultValue);
        }
        
        /// <summary>
        /// This overload is picked for a char argument: TryGetValue('(', out t) returns true with
        /// LPAREN, while TryGetValue('a', out t) returns false.
        /// </summary>
        public static bool TryGetValue(char c, out SqlTokenType sqlTokenType)
        {
            return s_Keychars.TryGetValue(c, out sqlTokenType);
        }

        /// <summary>
        /// Strict form for words the caller expects to be keywords: GetValue("begin") returns
        /// KEYWORD_BEGIN, while GetValue("foo") throws a plain Exception with the message "foo is
        /// not a recognised keyword".
        /// </summary>
        public static SqlTokenType GetValue(string word)
        {
            SqlTokenType val;
            if (!s_Keywords.TryGetValue(word, out val))
                throw new Exception(word + " is not a recognised keyword");
            return val;
        }
    }
}
