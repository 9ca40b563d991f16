using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.Shared.SQL.ExecutionBlock
{
    internal sealed class ParseException : ArgumentException
    {
        public ParseException() {}

        public ParseException(string message) : base(message) {}
    }

    /// <summary>
    /// Breaks a script into contiguous blocks of free text, comments, quoted names, string literals
    /// and GO delimiters, so separators inside comments or strings are never treated as batch
    /// breaks.
    /// </summary>
    internal class SqlBlockParser : IEnumerable<SqlBlockParser.Block>
    {
        /// <summary>
        /// Characters at which free text may have to stop so another block kind can be tried; G and
        /// g catch a possible GO.
        /// </summary>
        private static readonly char[] s_PossibleFreeTextEndStrings = { '[', '-', '\'', '/', 'G', 'g' };

        /// <summary>
        /// Matching ignores case, so go, Go and GO; are all separators.
        /// </summary>
        private static readonly HashSet<string> s_BatchDelimeters = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase)
                                                                     {
                                                                         "GO",
                                                                         "GO;"
                                                                     };

        private static readonly HashSet<string> s_CommentStarters = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase)
                                                                     {
                                                                         "/*",
                                                                         "--"
                                                                     };

        private const string c_LineCommentStart = "--";
        
        private const string c_BlockCommentStart = "/*";
        private const string c_BlockCommentEnd = "*/";

        private readonly string m_Script;

        private int m_Position;

        public SqlBlockParser(string script)
        {
            m_Script = script;
        }

        /// <summary>
        /// A token counts only when it is followed by whitespace, a comment start or the end of the
        /// script, so GOTO or GO1 are not separators.
        /// </summary>
        private bool StartsWithToken(int startPosition, string needle)
        {
            if (!ScriptStartsWith(m_Script, needle, startPosition)) return false;

            // we operate on the assumption that the script is 
            // terminated. But in the case of script so far that we 
            // might be asked to test the end... it might not.
            int followingCharacterPosition = startPosition + needle.Length;
            string followingCharacter = m_Script.Length > followingCharacterPosition ? m_Script.Substring(followingCharacterPosition, 1) : "";

            // we must be followed by whitespace, or a comment
            bool validStartCharacter = string.IsNullOrEmpty(followingCharacter) // end of script so far
                                       || char.IsWhiteSpace(followingCharacter[0])
                                       || StartsWithCommentStartCharacter(m_Script.Substring(followingCharacterPosition)); // /* or --

            return validStartCharacter;
        }

        /// <summary>
        /// Returns false instead of throwing when the needle would extend past the end of the
        /// script.
        /// </summary>
        private bool ScriptStartsWith(string haystack, string needle, int startPosition)
        {
            int lastHaystackCharacterIndex = haystack.Length - 1;
            int endOfNeedlePosition = startPosition + needle.Length - 1;
            bool needleFoundInHaystack = ((endOfNeedlePosition <= lastHaystackCharacterIndex)
                                          && (haystack.IndexOf(needle, startPosition, needle.Length, StringComparison.InvariantCultureIgnoreCase) == startPosition));
            return needleFoundInHaystack;
        }

        private static bool StartsWithCommentStartCharacter(string haystack)
        {
            return s_CommentStarters.Any(t => haystack.StartsWith(t, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Finds the next line break of any style and returns where the next line begins, giving
        /// the end of the current line through the out value. For "ab\r\ncd" searched from 0 this
        /// returns 4 with previousLineEnd 2.
        /// </summary>
        private int NextLineStart(string value, int startPos, int count, out int previousLineEnd)
        {
            int crPosition = value.IndexOf('\r', startPos, count);
            int lfPosition = value.IndexOf('\n', startPos, count);

            if (crPosition < 0 && lfPosition < 0)
            {
                // No CR or LF
                previousLineEnd = startPos + count;
                return startPos + count;
            }
            
	        // If one character is not present, substitute the start of the character past the end of the search space
	        if (crPosition == -1) crPosition = startPos + count;
	        if (lfPosition == -1) lfPosition = startPos + count;
	
            if (lfPosition < crPosition)
            {
                // LF before CR
                previousLineEnd = lfPosition;
                return lfPosition + 1;
            }

            if (lfPosition == crPosition + 1)
            {
                // CR-LF
                previousLineEnd = crPosition;
                return crPosition + 2;
            }

            // CR without LF
            previousLineEnd = crPosition;
            return crPosition + 1;
        }

        /// <summary>
        /// The order matters: quoted names, comments and strings are tried before the delimiter so
        /// a GO inside any of them is kept, and free text comes last as the fallback.
        /// </summary>
        private bool TryReadBlock(out Block block)
        {
            if (m_Position >= m_Script.Length)
            {
                block = new Block();
                return false;
            }

            return TryReadQuotedIdentifier(out block)
                   || TryReadLineComment(out block)
                   || TryReadStringLiteral(out block)
                   || TryReadBlockComment(out block)
                   || TryReadBatchDelimiter(out block)
                   || TryReadFreeText(out block);
        }

        /// <summary>
        /// Reads a [name] block; a doubled ]] is an escaped bracket and does not end it. A missing
        /// ] throws ParseException.
        /// </summary>
        private bool TryReadQuotedIdentifier(out Block block)
        {
            block = new Block();
            if (!m_Script.Substring(m_Position, 1).Equals("["))
                return false;

            int endOfBlockPos = -1;
            int searchFromPos = m_Position;
            while (endOfBlockPos < 0)
            {
                int nextCommentCharacterPosition = m_Script.IndexOf(']', searchFromPos);
                if (nextCommentCharacterPosition < 0)
                    throw new ParseException(string.Format("Unterminated object name at position {0}", searchFromPos));

                // end of input
                if (nextCommentCharacterPosition == m_Script.Length - 1)
                {
                    endOfBlockPos = nextCommentCharacterPosition + 1;
                }
                else if (m_Script[nextCommentCharacterPosition + 1] != ']')
                    endOfBlockPos = nextCommentCharacterPosition + 1;
                else
                    // escaped ]] sequence
                    nextCommentCharacterPosition++;

                searchFromPos = nextCommentCharacterPosition + 1;
            }

            block = new Block(BlockType.QuotedIdentifier, m_Position, endOfBlockPos - m_Position);
            m_Position = endOfBlockPos;
            return true;
        }

        /// <summary>
        /// The comment keeps its line break inside the block, since the end position is the start
        /// of the next line; without a break it runs to the end of the script.
        /// </summary>
        private bool TryReadLineComment(out Block block)
        {
            block = new Block();
            if (m_Script.Length < m_Position + 2 || !m_Script.Substring(m_Position, 2).Equals(c_LineCommentStart))
                return false;

            int lineStartPosition;
            int endOfBlockPos = NextLineStart(m_Script, m_Position, m_Script.Length - m_Position, out lineStartPosition);

            if (endOfBlockPos < 0)
            {
                endOfBlockPos = m_Script.Length;
            }

            block = new Block(BlockType.LineComment, m_Position, endOfBlockPos - m_Position);
            m_Position = endOfBlockPos;
            return true;
        }

        /// <summary>
        /// Reads a quoted string; a doubled '' inside is an escaped quote. A missing closing quote
        /// throws ParseException.
        /// </summary>
        private bool TryReadStringLiteral(out Block block)
        {
            block = new Block();
            if (!m_Script.Substring(m_Position, 1).Equals("\'"))
                return false;

            int endOfBlockPos = -1;
            int searchFromPos = m_Position + 1;
            while (endOfBlockPos < 0)
            {
                int nextStringLiteralCharacterPosition = m_Script.IndexOf('\'', searchFromPos);
                if (nextStringLiteralCharacterPosition < 0)
                    throw new ParseException(string.Format("Unterminated string literal at position {0}", searchFromPos));

                // end of input
                if (nextStringLiteralCharacterPosition == m_Script.Length - 1)
                {
                    endOfBlockPos = nextStringLiteralCharacterPosition + 1;
                }
                else if (m_Script[nextStringLiteralCharacterPosition + 1] != '\'')
                    endOfBlockPos = nextStringLiteralCharacterPosition + 1;
                else
                    // Escaped '' sequence
                    nextStringLiteralCharacterPosition++;

                searchFromPos = nextStringLiteralCharacterPosition + 1;
            }

            block = new Block(BlockType.StringLiteral, m_Position, endOfBlockPos - m_Position);
            m_Position = endOfBlockPos;
            return true;
        }

        private bool TryReadBlockComment(out Block block)
        {
            block = new Block();
            if (m_Script.Length < m_Position + 2 || !m_Script.Substring(m_Position, 2).Equals(c_BlockCommentStart))
                return false;

            int commentCount = 1;
            int endOfBlockPos = -1;
            int searchFromPos = m_Position + 2;
            while (endOfBlockPos < 0)
            {
                int nextBlockCommentStart = m_Script.IndexOf(c_BlockCommentStart, searchFromPos);
                int nextBlockCommentEnd = m_Script.IndexOf(c_BlockCommentEnd, searchFromPos);

                // An inner start counts only if it comes before the next end; when no end remains
                // the IndexOf result is -1 and this branch is skipped so the throw below is
                // reached.
                if (nextBlockCommentStart >= 0 && nextBlockCommentStart < nextBlockCommentEnd)
                {
                    searchFromPos = nextBlockCommentStart + c_BlockCommentStart.Length;
                    commentCount++;
                    continue;
                }

                if (nextBlockCommentEnd >= 0)
                {
                    searchFromPos = nextBlockCommentEnd + c_BlockCommentEnd.Length;
                    commentCount--;
                    if (commentCount == 0)
                        endOfBlockPos = searchFromPos;
                    continue;
                }

                throw new ParseException(string.Format("Unterminated block comment at position {0}", m_Position));
            }

            block = new Block(BlockType.BlockComment, m_Position, endOfBlockPos - m_Position);
            m_Position = endOfBlockPos;
            return true;
        }

        /// <summary>
        /// Only matches when the delimiter stands as a whole token; the position moves past it so
        /// the next block begins after GO or GO;.
        /// </summary>
        private bool TryReadBatchDelimiter(out Block block)
        {
            block = new Block();
            string foundDelimiter = s_BatchDelimeters.FirstOrDefault(delimiter => StartsWithToken(m_Position, delimiter));
            if (foundDelimiter != null)
            {
                block = new Block(BlockType.BatchDelimiter, m_Position, foundDelimiter.Length);
                m_Position += foundDelimiter.Length;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans forward to the next character that could begin another block kind, skipping ones
        /// that turn out not to, such as a lone - or a G inside a word.
        /// </summary>
        private bool TryReadFreeText(out Block block)
        {
            int endOfBlockPos = -1;
            int searchFromPos = m_Position;
            while (endOfBlockPos < 0)
            {
                int indexOfFirstPossibleBlockEnd = m_Script.IndexOfAny(s_PossibleFreeTextEndStrings, searchFromPos);

                if (indexOfFirstPossibleBlockEnd < 0)
                { // not found... free text to end is script
                    endOfBlockPos = m_Script.Length;
                }
                else
                {
                    char blockEndCandidate = m_Script[indexOfFirstPossibleBlockEnd];
                    switch (blockEndCandidate)
                    {
                        // A - or / as the very last character makes this index read past the end
                        // and throw.
                        case '-':
                            if ((m_Script[indexOfFirstPossibleBlockEnd + 1] == '-'))
                                endOfBlockPos = indexOfFirstPossibleBlockEnd;
                            break;
                        case '/':
                            if ((m_Script[indexOfFirstPossibleBlockEnd + 1] == '*'))
                                endOfBlockPos = indexOfFirstPossibleBlockEnd;
                            break;
                        case 'g':
                        case 'G':
                            // A GO only ends free text if only whitespace separates it from a line
                            // break or from the start of this block, so "SELECT 1 GO" stays in one
                            // batch.
                            if (ArePreceedingCharactersSuitableForGO(indexOfFirstPossibleBlockEnd)
                                && s_BatchDelimeters.Any(delimiter => StartsWithToken(indexOfFirstPossibleBlockEnd, delimiter)))
                                endOfBlockPos = indexOfFirstPossibleBlockEnd;
                            break;
                        // [ and ' always end free text so the quoted name or string is read as its
                        // own block.
                        default:
                            endOfBlockPos = indexOfFirstPossibleBlockEnd;
                            break;
                    }
                    searchFromPos = indexOfFirstPossibleBlockEnd + 1;
                }
            }

            block = new Block(BlockType.FreeText, m_Position, endOfBlockPos - m_Position);
            m_Position = endOfBlockPos;
            // A zero length result means the current position is not readable by any reader, which
            // ends enumeration early.
            return block.Length != 0;
        }

        /// <summary>
        /// Returns true when only spaces or tabs lie between a line break, or the start of the
        /// current block, and the G.
        /// </summary>
        private bool ArePreceedingCharactersSuitableForGO(int startPosition)
        {
            // This whole thing is an attempt to get backwards compatible behaviour with the old splitter
            // which split on "\nGO" and "\nGO\n"

            // Let's search backwards for first non-whitespace character (or m_position)
            // if that is the end of a string or if it's a comment end or start then we're ok
            for (int currentChar = startPosition - 1; currentChar >= m_Position; currentChar--)
            {
                char searchchar = m_Script[currentChar];
                if ((searchchar == '\r') || (searchchar == '\n')) return true;

                if (!char.IsWhiteSpace(searchchar))
                {
                    // nope, non whitespace that isn't a newline so we're not in position to yield batch.
                    return false;
                }
            }

            // we've gone back to the beginning
            return true;
        }

        /// <summary>
        /// Each enumeration continues from where the last one stopped, because the position is a
        /// field.
        /// </summary>
        public IEnumerator<Block> GetEnumerator()
        {
            Block block;
            while (TryReadBlock(out block))
            {
                yield return block;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Positions are character offsets into the script; the end shown by ToString is exclusive.
        /// </summary>
        internal struct Block
        {
            public Block(BlockType type, int startPos, int length) : this()
            {
                TypeOfBlock = type;
                StartPos = startPos;
                Length = length;
            }

            public BlockType TypeOfBlock { get; private set; }
            public int StartPos { get; private set; }
            public int Length { get; private set; }

            public override string ToString()
            {
                return string.Format("{0}: {1} -> {2}", TypeOfBlock, StartPos, StartPos + Length);
            }
        }

        internal enum BlockType
        {
            FreeText,
            BlockComment,
            StringLiteral,
            LineComment,
            QuotedIdentifier,
            BatchDelimiter
        }
    }
}
