/*
 * Extracts source text for parsed elements from lazily loaded file contents. The text is either an
 * element's exact TreeStart/TreeLength span, or a caller-chosen start up to the element's TreeEnd.
 * A character scanner measures the whitespace, semicolons and comments that follow a position, and
 * that count can be added to the extracted text or just reported through an out parameter.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder
{
    sealed class ScriptFileReader
    {
        private readonly LazyFileContents m_FileContents;

        public ScriptFileReader(LazyFileContents fileContents)
        {
            m_FileContents = fileContents;
        }

        private int LengthOfWhitespaceAndCommentsFollowing(int startPosition)
        {
            return LengthOfWhitespaceAndCommentsFollowing(startPosition, m_FileContents);
        }

        private enum CommentState
        {
            Whitespace,
            SingleLine,
            MultiLine
        }
        /// <summary>
        /// Walks forward from startPosition through whitespace, semicolons, double-dash comments
        /// and nested block comments, returning how many characters it passed before the first
        /// other character. For example, "  -- x\nGO" returns 7, stopping at G. Reaching the end of
        /// the contents, including inside an unclosed comment, returns everything consumed.
        /// </summary>
        internal static int LengthOfWhitespaceAndCommentsFollowing(int startPosition, LazyFileContents fileContents)
        {
            var currentState = CommentState.Whitespace;
            int depth = 0;

            int numberOfPositionsConsumed = 0;
            for (int i = startPosition; i < fileContents.Length; ++i, ++numberOfPositionsConsumed)
            {
                var thisCh = fileContents[i];
                var isLastCharBeingCheckedInScript = i == fileContents.Length - 1;
                // A null character stands in past the end so that two-character markers cannot
                // match on the last position.
                var nextCh = isLastCharBeingCheckedInScript ? '\0' : fileContents[i + 1];

                switch (currentState)
                {
                    case CommentState.Whitespace:
                        if (thisCh == '-' && nextCh == '-')
                        {
                            currentState = CommentState.SingleLine;
                            // Both the index and the count are advanced to skip the second marker
                            // character, which keeps the returned count equal to i minus
                            // startPosition.
                            i += 1;
                            numberOfPositionsConsumed += 1;
                        }
                        else if (thisCh == '/' && nextCh == '*')
                        {
                            currentState = CommentState.MultiLine;
                            depth += 1;
                            i += 1;
                            numberOfPositionsConsumed += 1;
                        }
                        //allow ';' to be in these whitespaces, as some SQL statements don't need a 'go' between them, but end with
                        //a ';' - generated scripts for CDC query instances show this.
                        else if (!IsWhiteSpace(thisCh) && thisCh != ';')
                            return numberOfPositionsConsumed;
                        break;

                    case CommentState.MultiLine:
                        if (thisCh == '*' && nextCh == '/')
                        {
                            i += 1;
                            numberOfPositionsConsumed += 1;
                            depth -= 1;
                            if (depth == 0)
                                currentState = CommentState.Whitespace;
                            else if (depth < 0)
                                throw new DalbeBexException("Miscounted nesting");
                        }
                        else if (thisCh == '/' && nextCh == '*')
                        {
                            depth += 1;
                            i += 1;
                            numberOfPositionsConsumed += 1;
                        }
                        break;

                    case CommentState.SingleLine:
                        // A double-dash comment ends at either a line feed or a carriage return,
                        // and that character is consumed as part of the comment.
                        if (thisCh == '\n' || thisCh == '\r')
                            currentState = CommentState.Whitespace;
                        break;

                    default:
                        break;
                }
            }

            return numberOfPositionsConsumed;
        }

        //darn Unicode.  Char.IsWhite considers good stuff like \v and all unicode spaces white but we don't want them
        private static bool IsWhiteSpace(char c)
        {
            // Covers every code point from U+0000 to the space character, so tab, line feed and
            // carriage return count as whitespace.
            return c >= '\u0000' && c <= '\u0020';
        }

        private string ReadFromScriptFile(int start, int length)
        {
            return m_FileContents.Substring(start, length);
        }

        public string ReadFromScriptFile(Element element, int startPosition, bool includeTrailingWhitespace, out int extraCharacterCount)
        {
            extraCharacterCount = 0;

            if (element == null)
                return null;

            // The trailing count is measured from TreeEnd and always reported, even when it is not
            // added to the text.
            extraCharacterCount = this.LengthOfWhitespaceAndCommentsFollowing(element.TreeEnd);
            // The text runs from the caller's start rather than the element's TreeStart. For
            // example, start 10, TreeEnd 30 and 5 trailing characters give length 20, or 25 with
            // trailing whitespace included.
            var length = element.TreeEnd - startPosition;

            if (includeTrailingWhitespace)
                length += extraCharacterCount;

            return ReadFromScriptFile(startPosition, length);
        }

        public string ReadFromScriptFile(Element element)
        {
            if (element == null)
                return null;

            // Returns exactly the element's own span, with nothing before or after it.
            var startPosition = element.TreeStart;
            var length = element.TreeLength;
            return ReadFromScriptFile(startPosition, length);
        }
    }
}
