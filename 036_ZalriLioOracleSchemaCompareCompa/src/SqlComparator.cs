/*
 * Decides whether two SQL or PL/SQL texts differ, and where. PLSQLComparison lexes both texts with
 * whitespace and comment tokens kept and walks the two token streams in step. It skips whitespace
 * and comments as the options say, treats identifiers paired by the mapping as equal, and
 * normalises case, double quotes and string literals before comparing each token pair. The result
 * is a SqlComparison for the first mismatch or for tokens left over on one side, or else Match.
 * SqlColumnDifferent and PlsqlDifferent take the options from a ComparisonState and keep only the
 * Different flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.ExtensionMethods;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
    public static class SqlComparator
    {
        /// <summary>
        /// Merges the column mapping into a copy of the owner mapping so that one lookup covers
        /// both kinds of name, then compares as PlsqlDifferent does.
        /// </summary>
        public static bool SqlColumnDifferent(string source, string dest, IDictionary<string, string> ownerMapping, IDictionary<string, string> columnMapping, ComparisonState state)
        {
            // The copy leaves the caller's owner mapping unchanged when column entries are added.
            // A null ownerMapping makes this constructor throw before the try is entered.
            var columnOwnerMapping = new Dictionary<string, string>(ownerMapping);
            try
            {
                columnOwnerMapping.AddRange(columnMapping);
            }
            catch(Exception)
            {
                // If the merge fails, both mappings are written to the trace log as key -> value
                // lines, and the comparison still runs with the dictionary as it then stands.
                var ownerMappingString = new StringBuilder();
                ownerMapping.ForEach(m => ownerMappingString.AppendFormat("{0} -> {1}\r\n", m.Key, m.Value));
                var columnMappingString = new StringBuilder();
                if (columnMapping != null)
                {
                    columnMapping.ForEach(m => columnMappingString.AppendFormat("{0} -> {1}\r\n", m.Key, m.Value));
                }
                Utils.Log.Trace("Error creating column mapping dictionary for the following sql:\r\nSource:\r\n{0}\r\nDest:\r\n{1}\r\nOwnerMapping:\r\n{2}ColumnMapping:\r\n{3}", source, dest, ownerMappingString.ToString(), columnMappingString.ToString());
            }

            return PLSQLComparison(source, dest, columnOwnerMapping, state.Options).Different;
        }

        public static bool PlsqlDifferent(string source, string dest, IDictionary<string, string> ownerMapping, ComparisonState state)
        {
            return PLSQLComparison(source, dest, ownerMapping, state.Options).Different;
        }

        /// <summary>
        /// The option flags are read before any null handling, so options must be usable even when
        /// both texts are null. When both texts are present, the mapping's keys and values are
        /// copied into sets, so mapping must not be null in that case.
        /// </summary>
        public static SqlComparison PLSQLComparison(string source, string dest, IDictionary<string, string> mapping, ObjectModel.Options options)
        {
            var ignoreWhitespace = options[Option.IgnoreWhitespace];
            var ignoreQuoting = options[Option.IgnoreDoubleQuotes];
            var ignoreCase = options[Option.IgnoreCase];

            // handling of nulls
            if (source == null && dest == null)
            {
                return SqlComparison.Match;
            }

            // A null on one side only counts as a difference. The null side gets the empty range
            // 0..0, and the other side gets the range from 0 to its full length.
            if (source == null)
            {
                return new SqlComparison(true, 0, 0, 0, dest.Length, "", 0, "", 0);
            }

            if (dest == null)
            {
                return new SqlComparison(true, 0, source.Length, 0, 0, "", 0, "", 0);
            }

            // TrimEnd means trailing whitespace can never cause a difference. Whitespace and
            // comment tokens are kept so the loop can decide, per option and per parser state,
            // whether to skip them.
            var sourceTokenReader = new SimpleSqlLexer(source.TrimEnd().GetEnumerator(), SqlLexerOptions.IncludeWhitespaceAndCommentTokens);
            var destTokenReader = new SimpleSqlLexer(dest.TrimEnd().GetEnumerator(), SqlLexerOptions.IncludeWhitespaceAndCommentTokens);

            sourceTokenReader.MoveNext();
            destTokenReader.MoveNext();

            var srcState = ParserState.Start;
            var destState = ParserState.Start;

            var quotedIdentifiersFromMap = new HashSet<string>(mapping.Keys);
            var unquotedIdentifiersFromSignatureMap = new HashSet<string>(mapping.Values);
            while (sourceTokenReader.Current.Type != SqlTokenType.EOF && destTokenReader.Current.Type != SqlTokenType.EOF)
            {
                // Until the parser state reaches Definition, whitespace is skipped whatever
                // IgnoreWhitespace says, so layout inside the object header never counts. After
                // that point only the option decides.
                var forceIgnoreWhiteSpaceSource = srcState != ParserState.Definition;
                var forceIgnoreWhiteSpaceDest = destState != ParserState.Definition;
                SkipWhitespaceAndComments(sourceTokenReader, forceIgnoreWhiteSpaceSource, options);
                SkipWhitespaceAndComments(destTokenReader, forceIgnoreWhiteSpaceDest, options);
                //Track whether the object definition has been reached
                if (srcState != ParserState.Definition)
                {
                    // The state only moves forward and stays at Definition once there. For source
                    // tokens PACKAGE, BODY, name it goes Start, Package, Body, Definition. A first
                    // token that is none of the header keywords goes straight to Definition.
                    srcState = UpdateParserState(srcState, sourceTokenReader.Current);
                }
                if (destState != ParserState.Definition)
                {
                    destState = UpdateParserState(destState, sourceTokenReader.Current);
                }

                // Skipping may have reached EOF on one side. The continue returns control to the
                // loop condition, which ends the walk, instead of comparing an EOF token.
                if (sourceTokenReader.Current.Type == SqlTokenType.EOF || destTokenReader.Current.Type == SqlTokenType.EOF) continue;

                // String tokens use the lexer's Text. Other tokens are cut from the original text
                // using inclusive end offsets, so Start 4 and End 7 give the four characters at
                // positions 4 through 7.
                var sourceCurrentTokenText = sourceTokenReader.Current.Type == SqlTokenType.STRING
                                           ? sourceTokenReader.Current.Text
                                           : source.Substring(sourceTokenReader.Current.Start.Offset, sourceTokenReader.Current.End.Offset - sourceTokenReader.Current.Start.Offset + 1);
                var destCurrentTokenText = destTokenReader.Current.Type == SqlTokenType.STRING
                                           ? destTokenReader.Current.Text
                                           : dest.Substring(destTokenReader.Current.Start.Offset, destTokenReader.Current.End.Offset - destTokenReader.Current.Start.Offset + 1);

                // When the mapping sends the normalised source identifier to exactly the
                // normalised dest identifier, the pair counts as equal. Both sides move past it
                // before any case or quote handling is applied.
                if (sourceTokenReader.Current.Type == SqlTokenType.IDENTIFIER && destTokenReader.Current.Type == SqlTokenType.IDENTIFIER)
                {
                    string mappedName;
                    if (mapping.TryGetValue(sourceCurrentTokenText.NormalizeSchema(), out mappedName))
                    {
                        if (mappedName == destCurrentTokenText.NormalizeSchema())
                        {
                            sourceTokenReader.MoveNext();
                            destTokenReader.MoveNext();
                            continue;
                        }
                    }
                }

                // identifiers quoted/unquoted match in source and destination
                if(sourceTokenReader.Current.Type == SqlTokenType.IDENTIFIER)
                {
                    if (destTokenReader.Current.Type == SqlTokenType.IDENTIFIER)
                    {
                        // Applies when the source identifier is a mapping key and the source has
                        // exactly one more trailing Dot and identifier pair than the dest. The
                        // source then skips this identifier and the token after it. For example,
                        // source K.T against dest T, with K a key, lines T up with T.
                        if (quotedIdentifiersFromMap.Contains(sourceCurrentTokenText.NormalizeSchema()))
                        {
                            if (CountRemainingIdentifiers(sourceTokenReader) - CountRemainingIdentifiers(destTokenReader) == 1)
                            {
                                sourceTokenReader.MoveNext(); sourceTokenReader.MoveNext();
                                continue;
                            }
                        }
                    }
                }
                if(sourceTokenReader.Current.Type == SqlTokenType.IDENTIFIER)
                {
                    if (destTokenReader.Current.Type == SqlTokenType.IDENTIFIER)
                    {
                        // This is the mirror case: a dest identifier found among the mapping
                        // values, with one more trailing Dot and identifier pair on the dest side,
                        // is skipped together with the token after it.
                        if (unquotedIdentifiersFromSignatureMap.Contains(destCurrentTokenText.NormalizeSchema()))
                        {
                            if (CountRemainingIdentifiers(destTokenReader) - CountRemainingIdentifiers(sourceTokenReader) == 1)
                            {
                                destTokenReader.MoveNext(); destTokenReader.MoveNext();
                                continue;
                            }
                        }
                    }
                }

                // Case is folded before quotes are stripped, so double-quoted identifiers keep
                // their case. With both options on, "ABC" matches abc, because abc becomes ABC,
                // while "abc" does not match abc.
                if (ignoreCase)
                {
                    if (!IsTokenCaseImportant(sourceTokenReader.Current, sourceCurrentTokenText))
                    {
                        sourceCurrentTokenText = sourceCurrentTokenText.ToUpperInvariant();
                    }
                    if (!IsTokenCaseImportant(destTokenReader.Current, destCurrentTokenText))
                    {
                        destCurrentTokenText = destCurrentTokenText.ToUpperInvariant();
                    }
                }
                if (ignoreQuoting)
                {
                    if (sourceTokenReader.Current.Type == SqlTokenType.IDENTIFIER && sourceCurrentTokenText.StartsWith("\"", StringComparison.Ordinal) && sourceCurrentTokenText.EndsWith("\"", StringComparison.Ordinal))
                    {
                        sourceCurrentTokenText = sourceCurrentTokenText.Substring(1, sourceCurrentTokenText.Length - 2);
                    }
                    if (destTokenReader.Current.Type == SqlTokenType.IDENTIFIER && destCurrentTokenText.StartsWith("\"", StringComparison.Ordinal) && destCurrentTokenText.EndsWith("\"", StringComparison.Ordinal))
                    {
                        destCurrentTokenText = destCurrentTokenText.Substring(1, destCurrentTokenText.Length - 2);
                    }
                }

                // Tokens are passed through GetOracleFriendlyString only when both are string
                // literals. A string against a non-string falls through to the type check.
                if (sourceTokenReader.Current.Type == SqlTokenType.STRING)
                {
                    if(destTokenReader.Current.Type == SqlTokenType.STRING)
                    {
                        sourceCurrentTokenText = sourceCurrentTokenText.GetOracleFriendlyString();
                        destCurrentTokenText = destCurrentTokenText.GetOracleFriendlyString();
                    }
                }

                //if we are currently at a comment in each dataset and whitespace is to be ignored
                if ((sourceTokenReader.Current.Type == SqlTokenType.COMMENT && destTokenReader.Current.Type == SqlTokenType.COMMENT) && ignoreWhitespace)
                {
                    //If the comments differ, return a difference
                    int leftDiffPos, rightDiffPos;
                    // With IgnoreWhitespace on and both tokens being comments, the comments are
                    // compared with whitespace removed, and a match falls through so both sides
                    // advance. A comment against any other token goes to the else branch, where
                    // the type mismatch reports a difference.
                    if (IsCommentDifferentIgnoreWhitespace(sourceCurrentTokenText, destCurrentTokenText, ignoreCase, out leftDiffPos, out rightDiffPos))
                    {
                        return new SqlComparison(
                            true,
                            sourceTokenReader.Current.Start.Offset, sourceTokenReader.Current.End.Offset,
                            destTokenReader.Current.Start.Offset, destTokenReader.Current.End.Offset,
                            sourceCurrentTokenText, leftDiffPos, destCurrentTokenText, rightDiffPos);
                    }
                }
                //otherwise
                else
                {
                    //If the tokens or their types are different, return a difference
                    if (sourceCurrentTokenText != destCurrentTokenText || sourceTokenReader.Current.Type != destTokenReader.Current.Type)
                    {
                        // i ends as the length of the common prefix and is used as the difference
                        // position on both sides, so SELECT against SELEKT gives 4. A mismatch of
                        // type only, with equal text, gives the full length.
                        int i = 0;
                        for (; i < sourceCurrentTokenText.Length && i < destCurrentTokenText.Length; ++i)
                        {
                            if (sourceCurrentTokenText[i] != destCurrentTokenText[i])
                            {
                                break;
                            }
                        }

                        return new SqlComparison(
                            true,
                            sourceTokenReader.Current.Start.Offset, sourceTokenReader.Current.End.Offset,
                            destTokenReader.Current.Start.Offset, destTokenReader.Current.End.Offset,
                            sourceCurrentTokenText, i, destCurrentTokenText, i);
                    }
                }

                sourceTokenReader.MoveNext();
                destTokenReader.MoveNext();
            }

            // Whitespace after the last compared token is skipped only if IgnoreWhitespace is set,
            // because the forced skipping used in the header no longer applies here.
            SkipWhitespaceAndComments(sourceTokenReader, false, options);
            SkipWhitespaceAndComments(destTokenReader, false, options);

            // Tokens left over on the source side form the difference. It runs from that token to
            // the end of source, against an empty range at the end of dest.
            if (sourceTokenReader.Current.Type != SqlTokenType.EOF)
            {
                return new SqlComparison(
                            true,
                            sourceTokenReader.Current.Start.Offset, source.Length,
                            dest.Length, dest.Length,
                            source.Substring(sourceTokenReader.Current.Start.Offset), 0, "", 0);
            }

            if (destTokenReader.Current.Type != SqlTokenType.EOF)
            {
                return new SqlComparison(
                            true,
                            source.Length, source.Length,
                            destTokenReader.Current.Start.Offset, dest.Length,
                            "", 0, dest.Substring(destTokenReader.Current.Start.Offset), 0);
            }
            return SqlComparison.Match;
        }

        /// <summary>
        /// Double-quoted identifiers and string literals keep their case under IgnoreCase. Every
        /// other token, including unquoted identifiers and keywords, may be upper-cased.
        /// </summary>
        private static bool IsTokenCaseImportant(Token<ScriptPosition> token, string tokenText)
        {
            switch (token.Type)
            {
                case SqlTokenType.IDENTIFIER:
                    if (tokenText.StartsWith("\"", StringComparison.Ordinal) && tokenText.EndsWith("\"", StringComparison.Ordinal))
                    {
                        return true;
                    }
                    break;
                case SqlTokenType.STRING:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Tracks progress through the start of an object header. Definition is terminal and marks
        /// where whitespace stops being skipped by force.
        /// </summary>
        private enum ParserState
        {
            Start,
            Package,
            Type,
            Function,
            Procedure,
            Body,
            Definition
        }

        /// <summary>
        /// Any token other than the expected next keyword moves the state to Definition. So
        /// Definition is reached by the third token examined at the latest.
        /// </summary>
        private static ParserState UpdateParserState(ParserState previousState, Token<ScriptPosition> token)
        {
            switch (previousState)
            {
                case ParserState.Start:
                    if (token.Type == SqlTokenType.KEYWORD_PACKAGE)
                    {
                        return ParserState.Package;
                    }

                    if (token.Type == SqlTokenType.KEYWORD_TYPE)
                    {
                        return ParserState.Type;
                    }

                    if (token.Type == SqlTokenType.KEYWORD_FUNCTION)
                    {
                        return ParserState.Function;
                    }

                    if (token.Type == SqlTokenType.KEYWORD_PROCEDURE)
                    {
                        return ParserState.Procedure;
                    }

                    return ParserState.Definition;
                case ParserState.Package:
                    if (token.Type == SqlTokenType.KEYWORD_BODY)
                    {
                        return ParserState.Body;
                    }

                    return ParserState.Definition;
                case ParserState.Type:
                    if (token.Type == SqlTokenType.KEYWORD_BODY)
                    {
                        return ParserState.Body;
                    }

                    return ParserState.Definition;
                case ParserState.Function:
                    return ParserState.Definition;
                case ParserState.Procedure:
                    return ParserState.Definition;
                case ParserState.Body:
                    return ParserState.Definition;
                case ParserState.Definition:
                    return ParserState.Definition;
                default:
                    return ParserState.Definition;
            }
        }

        /// <summary>
        /// Loops until the current token is neither skippable whitespace nor a skippable comment,
        /// so a mixed run such as whitespace, comment, whitespace is consumed in one call. It also
        /// stops when the enumerator cannot advance. Comments are skipped only when
        /// IgnoreSQLComments is set.
        /// </summary>
        private static void SkipWhitespaceAndComments(IEnumerator<Token<ScriptPosition>> lexer, bool forceIgnoreWhiteSpace, EnumCollection<Option> options)
        {
            var ignoreWhitespace = forceIgnoreWhiteSpace || options[Option.IgnoreWhitespace];
            var ignoreComments = options[Option.IgnoreSQLComments];

            while (true)
            {
                //Skip any whitespace
                if (ignoreWhitespace)
                {
                    if (lexer.Current.Type == SqlTokenType.WHITE_SPACE)
                    {
                        if (lexer.MoveNext()) continue;
                    }
                }
                //Skip any comments
                if (ignoreComments)
                {
                    if (lexer.Current.Type != SqlTokenType.COMMENT || !lexer.MoveNext()) break;
                }
                else break;
            }
        }

        /// <summary>
        /// Walks both texts one character at a time, skips whitespace on each side, and compares
        /// the remaining characters, upper-cased when ignoreCase is set. Each position counts the
        /// characters read so far, i.e. the 1-based index of the last character read. For example,
        /// ab against ac returns true with both positions at 2.
        /// </summary>
        private static bool IsCommentDifferentIgnoreWhitespace(string str1, string str2, bool ignoreCase, out int srcDiffPos, out int dstDiffPos)
        {
            srcDiffPos = 0;
            dstDiffPos = 0;
            using (var enum1 = str1.GetEnumerator())
            using (var enum2 = str2.GetEnumerator())
            {
                var wsSrc = enum1.MoveNext(); if (wsSrc) ++srcDiffPos;
                var wsDst = enum2.MoveNext(); if (wsDst) ++dstDiffPos;
                while (wsSrc || wsDst)
                {
                    while (wsSrc && char.IsWhiteSpace(enum1.Current))
                    {
                        wsSrc = enum1.MoveNext(); if (wsSrc) ++srcDiffPos;
                    }

                    while (wsDst && char.IsWhiteSpace(enum2.Current))
                    {
                        wsDst = enum2.MoveNext(); if (wsDst) ++dstDiffPos;
                    }

                    // Here one side has non-whitespace left and the other has none, as when a is
                    // compared with a b.
                    if (wsSrc != wsDst)
                    {
                        return true;
                    }

                    if (wsSrc)
                    {
                        if (ignoreCase)
                        {
                            if (char.ToUpperInvariant(enum1.Current) != char.ToUpperInvariant(enum2.Current))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if (enum1.Current != enum2.Current)
                            {
                                return true;
                            }
                        }

                        // Both characters have been compared, so each side moves on.
                        wsSrc = enum1.MoveNext(); if (wsSrc) ++srcDiffPos;
                        wsDst = enum2.MoveNext(); if (wsDst) ++dstDiffPos;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Counts consecutive Dot and IDENTIFIER pairs returned by Peek at offsets 0 and 1, then 2
        /// and 3, and so on. For example, a Peek sequence of Dot, B, Dot, C followed by anything
        /// else gives 2.
        /// </summary>
        private static int CountRemainingIdentifiers(SimpleSqlLexer lexer)
        {
            int result = 0;
            while(lexer.Peek(result).Type == SqlTokenType.Dot && lexer.Peek(result + 1).Type == SqlTokenType.IDENTIFIER)
            {
                result += 2;
            }
            return result / 2;
        }
    }

    /// <summary>
    /// Holds the result of PLSQLComparison: offsets into each input for the differing token or
    /// leftover range, the token texts after normalisation, and where the difference lies within
    /// each text.
    /// </summary>
    public readonly struct SqlComparison
    {
        public bool Different { get; }

        public int LeftTokenStart { get; }
        public int LeftTokenEnd { get; }

        public int RightTokenStart { get; }
        public int RightTokenEnd { get; }

        public string LeftToken { get; }
        public int LeftTokenDifferencePosition { get; }

        public string RightToken { get; }
        public int RightTokenDifferencePosition { get; }

        public SqlComparison(
            bool different,
            int leftTokenStart,
            int leftTokenEnd,
            int rightTokenStart,
            int rightTokenEnd,
            string leftToken,
            int leftTokenDifferencePosition,
            string rightToken,
            int rightTokenDifferencePosition
            )
        {
            Different = different;

            LeftTokenStart = leftTokenStart;
            LeftTokenEnd = leftTokenEnd;

            RightTokenStart = rightTokenStart;
            RightTokenEnd = rightTokenEnd;

            LeftToken = leftToken;
            LeftTokenDifferencePosition = leftTokenDifferencePosition;

            RightToken = rightToken;
            RightTokenDifferencePosition = rightTokenDifferencePosition;
        }

        internal static SqlComparison Match = new SqlComparison(false, -1, -1, -1, -1, "", -1, "", -1);
    }
}
