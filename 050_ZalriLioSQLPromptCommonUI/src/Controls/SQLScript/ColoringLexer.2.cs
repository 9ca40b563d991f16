/*
 * Turns SQL text into coloring tokens: each region from EnumerableColorLexer becomes a Token with
 * its start offset, its copied text and its WordType, added in order to a SyntacticTokens list.
 */
using System.Collections;
using ZalriLio.Shared.Controls.SQL.SQLLexer;

namespace ZalriLio.SQLPrompt.CommonUI.Controls.SQLScript
{
    internal static class ColoringLexer
    {
        public static SyntacticTokens Lex(string code)
        {
            var tokens = new SyntacticTokens();
            foreach (var region in new EnumerableColorLexer(code).GetRegions())
            {
                // Region offsets are cast to int for Substring, which throws if a region runs past
                // the end of code.
                tokens.Add(new Token((int) region.Start, code.Substring((int)region.Start, (int) region.Length), region.WordType));
            }
            return tokens;
        }

        /// <summary>
        /// Immutable; a default instance has start 0 and a null Value.
        /// </summary>
        internal struct Token
        {
            private readonly int _startIndex;
            private readonly string _value;
            private readonly WordType _formattingType;

            public Token(int startIndex, string value, WordType type)
            {
                _startIndex = startIndex;
                _value = value;
                _formattingType = type;
            }

            public int StartIndex
            {
                get { return _startIndex; }
            }

            public string Value
            {
                get { return _value; }
            }

            public WordType FormattingType
            {
                get { return _formattingType; }
            }

        }

        internal class SyntacticTokens : CollectionBase
        {
            /// <summary>
            /// Returns the new token's index, as InnerList.Add does.
            /// </summary>
            public int Add(Token value)
            {
                return InnerList.Add(value);
            }

            public Token this[int index]
            {
                // Read-only; the stored item is unboxed back to Token.
                get { return (Token)InnerList[index]; }
            }
        }
    }
}
