using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ZalriLio.Shared.Utils.ExtensionMethods;
using ZalriLio.Shared.Utils.Logging;

namespace ZalriLio.Oracle.Utils
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class StringUtils
    {
        private const int CCarriageReturn = 13;
        private const int CNewLine = 10;

        private static readonly IMessageLogger s_Log = LogManager.GetLogger("String Utils");

        public static string EscapeKeywordsForConstraint(IEnumerable<string> colNames, string expression)
        {
            // Keyed by token type; two column names mapping to the same keyword would make Add
            // throw.
            var keywords = new Dictionary<SqlTokenType, string>();
            foreach (string column in colNames)
            {
                SqlTokenType tokenType;
                if (SqlKeywords.TryGetValue(column, out tokenType))
                    keywords.Add(tokenType, column);
            }
            // With no keyword columns, the expression is returned unchanged and is never lexed.
            if (keywords.Count == 0)
                return expression;
            var result = new StringBuilder();
            var lexer = new SimpleSqlLexer(expression.GetEnumerator(), SqlLexerOptions.IncludeWhitespaceAndCommentTokens | SqlLexerOptions.SkipUnknownStrings);
            while (lexer.Current.Type != SqlTokenType.EOF)
            {
                string keyword;
                // Keyword columns are upper-cased and double-quoted; every other token is copied
                // verbatim from its start and end offsets, where End is inclusive.
                if (keywords.TryGetValue(lexer.Current.Type, out keyword))
                    result.Append("\"" + keyword.ToUpper() + "\"");
                else if (lexer.Current.Type != SqlTokenType.BOF)
                    result.Append(expression.Substring(lexer.Current.Start.Offset, (lexer.Current.End.Offset + 1) - lexer.Current.Start.Offset));
                lexer.MoveNext();
            }
            return result.ToString();
        }

        public static string Intern(string str)
        {
            if (str == null)
                return null;
            return string.Intern(str);
        }

        public static string StripDoubleQuotes(string str, bool stripAllDoubleQuotes = false)
        {
            if (str == null)
                return null;
            // Strips only one pair of outer quotes; a lone one-character string """ starts and
            // ends with a quote, so Substring(1, -1) would throw.
            if (str.StartsWith("\"") && str.EndsWith("\""))
                return str.Substring(1, str.Length - 2);
            if (stripAllDoubleQuotes)
                return str.Replace("\"", string.Empty);
            return str;
        }

        public static string GetList(IEnumerable<string> items, char separator = ',')
        {
            return string.Join(separator.ToString(), items);
        }

        public static string GetList<T>(this IEnumerable<T> items, Converter<T, string> converter, char separator = ',')
        {
            if (items == null)
                throw new ArgumentNullException("items");
            if (converter == null)
                throw new ArgumentNullException("converter");
            // Validates arguments here; the plain overload leaves null handling to string.Join.
            return GetList(items.Select(i => converter(i)), separator);
        }

        public static string BuildFullyQualifiedName(this string schema, string name)
        {
            // When the schema is blank, the name is returned alone without a leading dot.
            if (String.IsNullOrWhiteSpace(schema))
            {
                s_Log.Trace("schema name empty for object " + name);
                return QualifyName(name);
            }
            
            return QualifyName(schema) + "." + QualifyName(name);
        }

        public static string QualifyName(this string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            switch (NeedsQuoting(name))
            {
                case NeedsQuotes.AlreadyQuoted:
                    return name;
                case NeedsQuotes.Yes:
                    return "\"" + name + "\"";
                case NeedsQuotes.No:
                    // A name that needs no quotes is lower-cased on output, which Oracle treats as
                    // the same identifier as its upper-case form.
                    return name.ToLower();
                default:
                    throw new ArgumentException("NeedsQuoting for \"" + name + "\" returned unexpected result", name);
            }
        }

        enum NeedsQuotes { AlreadyQuoted, Yes, No }
        
        /// <summary>
        /// Any name ending in a double quote counts as already quoted; the start is not checked.
        /// </summary>
        private static NeedsQuotes NeedsQuoting(string id)
        {
            if (String.IsNullOrEmpty(id))
                return NeedsQuotes.No;

            if (id[id.Length - 1] == '"')
                return NeedsQuotes.AlreadyQuoted;

            // Unquoted names must start with an ASCII letter and contain only upper-case ASCII
            // letters, digits, _, $ or #. Any lower-case letter forces quoting.
            if (!IsAsciiLetter(id[0]))
                return NeedsQuotes.Yes;

            if (id.Any(c =>
                       !(IsAsciiLetter(c) && Char.IsUpper(c))
                       && !Char.IsDigit(c)
                       && c != '_'
                       && c != '$'
                       && c != '#'))
            {
                return NeedsQuotes.Yes;
            }

            SqlTokenType type;
            // A name that passes the character rules still needs quotes if it is a reserved
            // keyword, for example TABLE.
            if (!SqlKeywords.TryGetValue(id, out type))
                return NeedsQuotes.No;

            return NeedsQuotes.Yes;
        }

        private static bool IsAsciiLetter(char c)
        {
            if (c >= 'A' && c <= 'Z')
                return true;
            if (c >= 'a' && c <= 'z')
                return true;
            return false;
        }

        /// <summary>
        /// The Oracle assertEquals() method uses a manual comparison between strings and doesn't understand 
        /// Environment.NewLine, so this converts from the local platform string to plain \n 
        /// for the purposes of verifying script
        /// </summary>
        /// <param name="input">The string to convert</param>
        /// <returns>The string with any Environment.NewLine replaced with \n </returns>
        public static string GetOracleFriendlyString(this string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            return input.Replace(Environment.NewLine, "\n"); 
        }
        
        /// <summary>
        /// Wraps the expression in single quotes and performs any needed character
        /// escaping. Does not perform character set encoding.
        /// example input : (INDX='MALE')
        /// to be used as  : ' (INDX=''MALE'')'
        /// </summary>
        /// <param name="str">The expression to wrap</param>
        /// <returns>An expression suitable for embedding in SQL</returns>
        public static string SqlString(this string str)
        {
            if (str == null)
                throw new ArgumentNullException("str");
            var sb = new StringBuilder();
            sb.Append('\'');
            sb.Append(str.Replace("'", "''"));
            // Runs after the lone \n replacement and rewrites a CR that came before it, so that a
            // CRLF becomes one CHR(13)||CHR(10) pair and not a separate CHR(10). Each break closes
            // the literal and concatenates, so "a\nb" becomes 'a'||CHR(10)||<newline>'b'.
            sb.Replace("\n", string.Format("'||CHR({0})||\r\n'", CNewLine));
            sb.Replace(string.Format("\r'||CHR({0})||\r\n'", CNewLine), string.Format("'||CHR({0})||CHR({1})||\r\n'", CCarriageReturn, CNewLine));
            sb.Append('\'');
            return sb.ToString();
        }

        /// <summary>
        /// Find comments that are after the word ex: CREATE OR REPLACE[COMMENTSB] FORCE [COMMENTS] VIEW
        /// and moves them to be after the view/package name.
        /// </summary>
        public static string MoveCommentsAfterObjectName(string definition, string schema, string objectName, string objectType, bool addSchemaName)
        {
            var lexer = new SimpleSqlLexer(definition, SqlLexerOptions.IncludeWhitespaceAndCommentTokens | SqlLexerOptions.SkipUnknownStrings);
            Func<string> getCurrent = () => definition.Substring(lexer.Current.Start.Offset, (lexer.Current.End.Offset + 1) - lexer.Current.Start.Offset);
            SqlTokenType objectTypeKeyword;
            // Only the last word of objectType is looked up, so "PACKAGE BODY" matches the BODY
            // keyword.
            if (!SqlKeywords.TryGetValue(objectType.Split(' ').Last(), out objectTypeKeyword))
                return definition;
            // The object name may itself be a keyword, and the lexer then reports it with that
            // keyword's type instead of IDENTIFIER.
            var preObjectNameType = SqlKeywords.GetValueOrDefault(objectName, SqlTokenType.IDENTIFIER);

            var comments = new StringBuilder();
            var theShit = new StringBuilder();
            var resultBuilder = theShit;
            bool hitObject = false;

            // Comments before the name collect in comments and other tokens in theShit. Whitespace
            // goes to whichever builder took the previous token.
            while (lexer.MoveNext())
            {
                if (!hitObject && lexer.Current.Type == objectTypeKeyword)
                {
                    hitObject = true;
                }
                else if (hitObject && lexer.Current.Type.In(preObjectNameType, SqlTokenType.IDENTIFIER))
                {
                    // Rebuilds the text as the header, then the optionally schema-qualified name,
                    // then the gathered comments on their own lines, then the untouched remainder
                    // after the name.
                    return String.Format("{0} {1}{2}{3}{4}",
                        theShit.ToString().Trim(),
                        addSchemaName ? QualifyName(schema) + "." : String.Empty,
                        getCurrent(),
                        comments.Length > 0 ? Environment.NewLine + comments.ToString().Trim() + Environment.NewLine : String.Empty,
                        definition.Substring(lexer.Current.End.Offset + 1));
                }

                switch (lexer.Current.Type)
                {
                    case SqlTokenType.WHITE_SPACE:
                        break;
                    case SqlTokenType.COMMENT:
                        resultBuilder = comments;
                        break;
                    default:
                        resultBuilder = theShit;
                        break;
                }

                resultBuilder.Append(getCurrent());
            }
            return definition; // no modification necessary
        }

        public static string EscapeSingleQuotes(string s)
        {
            if (String.IsNullOrWhiteSpace(s))
                return s;

            return Regex.Replace(s, "'", "''");
        }

        public static string GetIfExistsCheckScriptOnDrop(string objectType, string targetName, string name, string owner = "PUBLIC")
        {
            var scriptIfExists = new StringBuilder();
            // A public synonym is listed in ALL_OBJECTS with type SYNONYM, but the DROP statement
            // keeps the full "PUBLIC SYNONYM" text.
            string objType = objectType == "PUBLIC SYNONYM" ? "SYNONYM" : objectType;
            scriptIfExists.AppendLine("DECLARE");
            scriptIfExists.AppendLine("  objExists NUMBER := 0;");
            scriptIfExists.AppendLine("BEGIN");
            scriptIfExists.AppendLine("  SELECT COUNT(*) INTO objExists FROM ALL_OBJECTS WHERE OBJECT_TYPE = '" + EscapeSingleQuotes(objType) +
                                      "' AND OWNER = '" + EscapeSingleQuotes(owner) + "' AND OBJECT_NAME = '" + EscapeSingleQuotes(name) + "';");
            scriptIfExists.AppendLine("  IF (objExists > 0) THEN");
            // Values inside EXECUTE IMMEDIATE are escaped for the outer literal only once.
            scriptIfExists.AppendLine("     EXECUTE IMMEDIATE 'DROP " + EscapeSingleQuotes(objectType) + " " + EscapeSingleQuotes(targetName) + "';");
            scriptIfExists.AppendLine("  END IF;");
            scriptIfExists.AppendLine("END;");
            return scriptIfExists.ToString();
        }

        public static string GetTextLabelForTakeSchemaFromSourceOption()
        {
            return "\n\nYou can only save data to the folder. To do this, select the \"Take a schema from the source\""
                    + " option.\n\nThis option can be found by going to the Options tab and then to the "
                    + "Comparison Behavior section.";
        }

        public static string GetSetDefineOff()
        {
            var resultBuilder = new StringBuilder();
            resultBuilder.Append("SET DEFINE OFF");
            resultBuilder.AppendLine();
            return resultBuilder.ToString();
        }

        /// <summary>
        /// Compares strings ignoring case
        /// column1, column2, and Column2 will all return true
        /// </summary>
        /// <param name="a">a</param>
        /// <param name="b">b</param>
        /// <returns>true if the two strings match</returns>
        public static bool CompareStrings(string a, string b)
        {
            return String.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Case-insensitively compares two possibly quoted strings.
        /// A quoted string is used when it contains mixed case or special characters.
        /// Unquoted strings have to be no-special-character and all-upper.
        /// Therefore "Bla" represents a different name than "BLA"; BLA and "BLA" though, are similar, as is bla and "BLA".
        /// </summary>
        public static bool ComparePossiblyQuotedStrings(string a, string b)
        {
            // Quoting is judged by the trailing double quote that NeedsQuoting checks for.
            var aQuoted = NeedsQuoting(a) == NeedsQuotes.AlreadyQuoted;
            var bQuoted = NeedsQuoting(b) == NeedsQuotes.AlreadyQuoted;

            if (aQuoted)
            {
                //"Bla" and "bla": compare exact considering casing
                if (bQuoted)
                {
                    return String.Equals(a, b, StringComparison.Ordinal);
                }

                //"Bla" and bla: remove quotes from "Bla" & compare exact
                var aStripped = StripDoubleQuotes(a);
                // A quoted name equals an unquoted one only if its inner text is already all upper
                // case, so "BLA" matches bla but "Bla" does not.
                return (String.Equals(aStripped, aStripped.ToUpperInvariant(), StringComparison.Ordinal) && CompareStrings(aStripped, b));
            }

            if (bQuoted)
            {
                //bla and "Bla"
                var bStripped = StripDoubleQuotes(b);
                return (String.Equals(bStripped, bStripped.ToUpperInvariant(), StringComparison.Ordinal) && CompareStrings(a, bStripped));
            }

            //bla and bla: compare ignoring case
            return CompareStrings(a, b);
        }

        /// <summary>
        /// Determine if the contents of text contains expectedString at anypoint
        /// For example text 'abc' found the string 'ab' regardless of case
        /// </summary>
        /// <param name="text">The text to search</param>
        /// <param name="expectedString">A value to search for in the text</param>
        /// <returns>true if expectedString is contains in text</returns>
        public static bool TextContainExpectedString(string text, string expectedString)
        {
            // expectedString is treated as plain text, so characters such as . or (
            // match only themselves.
            return text.IndexOf(expectedString, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Compares strings ignoring case
        /// column1, column2, and Column2 will all return true for names with table1
        /// </summary>
        /// <returns>true if the two strings match</returns>
        /// <param name="objName">Object name </param>
        /// <param name="targetName">target name</param>
        /// <param name="objSchema">Object schema</param> 
        /// <param name="targetSchema">target schema</param>
        public static bool CompareFourStrings(
            string objName, string targetName, string objSchema, string targetSchema)
        {
            return CompareStrings(objName, targetName) &&
                   CompareStrings(objSchema, targetSchema);
        }
    }
}
