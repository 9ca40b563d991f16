using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZalriLio.Shared.Utils.ExtensionMethods;

namespace ZalriLio.Oracle.Utils
{
    public static partial class SqlKeywords
    {
        /// <summary>
        /// Maps each single-character symbol the lexer recognises to its token type; a character
        /// absent here is not a symbol token.
        /// </summary>
        static readonly Dictionary<char, SqlTokenType> s_Keychars = new Dictionary<char, SqlTokenType>
	    {
		    {',', SqlTokenType.COMMA},
		    {'.', SqlTokenType.POINT},
		    {'(', SqlTokenType.L_PAREN},
		    {')', SqlTokenType.R_PAREN},
		    {'{', SqlTokenType.L_CURLY_BRACKET},
		    {'}', SqlTokenType.R_CURLY_BRACKET},
		    {'=', SqlTokenType.EQUALS},
		    {'<', SqlTokenType.LT},
		    {'>', SqlTokenType.GT},
		    {'&', SqlTokenType.LOGICAL_AND},
		    {'!', SqlTokenType.EXCLAMATION_MARK},
		    {'|', SqlTokenType.VERTICAL_BAR},
		    {';', SqlTokenType.SEMI_COLON},
		    {'*', SqlTokenType.STAR},
		    {'/', SqlTokenType.FWD_SLASH},
		    {'+', SqlTokenType.PLUS},
		    {'-', SqlTokenType.MINUS},
		    {'^', SqlTokenType.CARET},
		    {'%', SqlTokenType.PERCENT}
	    };
        /// <summary>
        /// Lookup ignores case, so "select", "Select" and "SELECT" all map to SELECT. Keys must
        /// stay unique under that comparison or the static initializer throws.
        /// </summary>
        internal static readonly Dictionary<string, SqlTokenType> s_Keywords = new Dictionary<string, SqlTokenType>(StringComparer.InvariantCultureIgnoreCase)
	    {
		    {"DELETE", SqlTokenType.DELETE},
		    {"FROM", SqlTokenType.FROM},
		    {"USING", SqlTokenType.USING},
		    {"WHERE", SqlTokenType.WHERE},
		    {"COPY", SqlTokenType.COPY},
		    {"CREATE", SqlTokenType.CREATE},
		    {"USER", SqlTokenType.USER},
		    {"TABLE", SqlTokenType.TABLE},
		    {"NOT", SqlTokenType.NOT},
		    {"NULL", SqlTokenType.NULL},
		    {"CONSTRAINT", SqlTokenType.CONSTRAINT},
		    {"PRIMARY", SqlTokenType.PRIMARY},
		    {"KEY", SqlTokenType.KEY},
		    {"FOREIGN", SqlTokenType.FOREIGN},
		    {"VIEWS", SqlTokenType.VIEWS},
		    {"REFERENCES", SqlTokenType.REFERENCES},
		    {"INDEX", SqlTokenType.INDEX},
		    {"ON", SqlTokenType.ON},
		    {"ALTER", SqlTokenType.ALTER},
		    {"DESCRIBE", SqlTokenType.DESCRIBE},
		    {"DISABLE", SqlTokenType.DISABLE},
		    {"DROP", SqlTokenType.DROP},
		    {"ENABLE", SqlTokenType.ENABLE},
		    {"ARCHIVE", SqlTokenType.ARCHIVE},
		    {"GRANT", SqlTokenType.GRANT},
		    {"HELP", SqlTokenType.HELP},
		    {"INSERT", SqlTokenType.INSERT},
		    {"INTO", SqlTokenType.INTO},
		    {"SELECT", SqlTokenType.SELECT},
		    {"UPDATE", SqlTokenType.UPDATE},
		    {"REVOKE", SqlTokenType.REVOKE},
		    {"TRUNCATE", SqlTokenType.TRUNCATE},
		    {"COMMIT", SqlTokenType.COMMIT},
		    {"ROLLBACK", SqlTokenType.ROLLBACK},
		    {"SAVEPOINT", SqlTokenType.SAVEPOINT},
		    {"SHUTDOWN", SqlTokenType.SHUTDOWN},
		    {"START", SqlTokenType.START},
		    {"STARTUP", SqlTokenType.STARTUP},
		    {"TO", SqlTokenType.TO},
		    {"UNTIL", SqlTokenType.UNTIL},
		    {"VALUES", SqlTokenType.VALUES},
		    {"ORDER", SqlTokenType.ORDER},
		    {"BY", SqlTokenType.BY},
		    {"GROUP", SqlTokenType.GROUP},
		    {"BEGIN", SqlTokenType.BEGIN},
		    {"END", SqlTokenType.END},
		    {"Do", SqlTokenType.DO},
		    {"IF", SqlTokenType.IF},
		    {"THEN", SqlTokenType.THEN},
		    {"ELSIF", SqlTokenType.ELSIF},
		    {"ELSE", SqlTokenType.ELSE},
		    {"EXECUTE", SqlTokenType.EXECUTE},
		    {"IMMEDIATE", SqlTokenType.IMMEDIATE},
		    {"FUNCTION", SqlTokenType.FUNCTION},
		    {"PROCEDURE", SqlTokenType.PROCEDURE},
		    {"PACKAGE", SqlTokenType.PACKAGE},
		    {"BODY", SqlTokenType.BODY},
		    {"TYPE", SqlTokenType.TYPE},
		    {"RETURN", SqlTokenType.RETURN},
		    {"BFILE", SqlTokenType.BFILE},
		    {"BLOB", SqlTokenType.BLOB},
		    {"CLOB", SqlTokenType.CLOB},
		    {"BINARY_INTEGER", SqlTokenType.BINARY_INTEGER},
		    {"NUMBER", SqlTokenType.NUMBER_TYPE},
		    {"CHAR", SqlTokenType.CHAR},
		    {"DATE", SqlTokenType.DATE},
		    {"INCREMENT", SqlTokenType.INCREMENT},
		    {"MINVALUE", SqlTokenType.MINVALUE},
		    {"MAXVALUE", SqlTokenType.MAXVALUE},
		    {"CYCLE", SqlTokenType.CYCLE},
		    {"NOCYCLE", SqlTokenType.NOCYCLE},
		    {"CACHE", SqlTokenType.CACHE},
		    {"NOCACHE", SqlTokenType.NOCACHE},
		    {"SEQUENCE", SqlTokenType.SEQUENCE},
		    {"DECLARE", SqlTokenType.DECLARE},
		    {"LOCK", SqlTokenType.LOCK},
		    {"WAIT", SqlTokenType.WAIT},
		    {"AS", SqlTokenType.AS},
		    {"CASE", SqlTokenType.CASE},
		    {"COLLECT", SqlTokenType.COLLECT},
		    {"CUBE", SqlTokenType.CUBE},
		    {"GROUPING", SqlTokenType.GROUPING},
		    {"ROLLUP", SqlTokenType.ROLLUP},
		    {"SETS", SqlTokenType.SETS},
		    {"FOR", SqlTokenType.FOR},
		    {"LOOP", SqlTokenType.LOOP},
		    {"EXIT", SqlTokenType.EXIT},
		    {"WHILE", SqlTokenType.WHILE},
		    {"CONTINUE", SqlTokenType.CONTINUE},
		    {"CLOSE", SqlTokenType.CLOSE},
		    {"GOTO", SqlTokenType.GOTO},
		    {"NULLIF", SqlTokenType.NULLIF},
		    {"OPEN", SqlTokenType.OPEN},
		    {"OTHERS", SqlTokenType.OTHERS},
		    {"RAISE", SqlTokenType.RAISE},
		    {"REF", SqlTokenType.REF},
		    {"RETURNING", SqlTokenType.RETURNING},
		    {"REVERSE", SqlTokenType.REVERSE},
		    {"ROWTYPE", SqlTokenType.ROWTYPE},
		    {"VARRAY", SqlTokenType.VARRAY},
		    {"VARYING", SqlTokenType.VARYING},
		    {"REPLACE", SqlTokenType.REPLACE},
		    {"OR", SqlTokenType.OR},
		    {"RESTRICT_REFERENCES", SqlTokenType.RESTRICT_REFERENCES},
		    {"ANYDATA", SqlTokenType.ANYDATA},
		    {"ANYDATASET", SqlTokenType.ANYDATASET},
		    {"ANYTYPE", SqlTokenType.ANYTYPE},
		    {"AUTHID", SqlTokenType.AUTHID},
		    {"CURRENT_USER", SqlTokenType.CURRENT_USER},
		    {"DEFINER", SqlTokenType.DEFINER},
		    {"AUTONOMOUS_TRANSACTION", SqlTokenType.AUTONOMOUS_TRANSACTION},
		    {"VARIABLE", SqlTokenType.VARIABLE},
		    {"LEVEL", SqlTokenType.LEVEL},
		    {"CHECK", SqlTokenType.CHECK},
		    {"SOME", SqlTokenType.SOME},
		    {"EVERY", SqlTokenType.EVERY},
		    {"UNION", SqlTokenType.UNION},
		    {"ALL", SqlTokenType.ALL},
		    {"JOIN", SqlTokenType.JOIN},
		    {"MINUS", SqlTokenType.MINUS},
		    {"INTERSECT", SqlTokenType.INTERSECT},
		    {"ANY", SqlTokenType.ANY},
		    {"ASC", SqlTokenType.ASC},
		    {"DESC", SqlTokenType.DESC},
		    {"MOD", SqlTokenType.MOD},
		    {"DEFAULT", SqlTokenType.DEFAULT},
		    {"CURRVAL", SqlTokenType.CURRVAL},
		    {"NEXTVAL", SqlTokenType.NEXTVAL},
		};
        /// <summary>
        /// These expose the live dictionaries, so a caller that adds or removes entries changes
        /// keyword recognition for the whole process.
        /// </summary>
        public static Dictionary<string, SqlTokenType> Keywords { get { return s_Keywords; } }
        public static Dictionary<char, SqlTokenType> KeyChars { get { return s_Keychars; } }

        /// <summary>
        /// Returns false for a word that is not a keyword; case is ignored.
        /// </summary>
        public static bool TryGetValue(string word, out SqlTokenType sqlTokenType)
        {
            return s_Keywords.TryGetValue(word, out sqlTokenType);
        }

        /// <summary>
        /// Yields defaultValue when the word is not a keyword, which lets callers treat unknown
        /// names as identifiers.
        /// </summary>
        public static SqlTokenType GetValueOrDefault(string word, SqlTokenType defaultValue)
        {
            return s_Keywords.GetValueOrDefault(word, defaultValue);
        }
        
        public static bool TryGetValue(char c, out SqlTokenType sqlTokenType)
        {
            return s_Keychars.TryGetValue(c, out sqlTokenType);
        }

        /// <summary>
        /// Throws instead of returning a default, so use it only where the word must already be a
        /// known keyword.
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
