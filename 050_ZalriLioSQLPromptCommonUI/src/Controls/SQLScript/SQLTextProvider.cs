/*
 * Splits SQL text into lines and gives each line an array of colour formats taken from the lexer's
 * tokens, so a renderer can walk the formats of one line at a time. The constructor lexes first
 * and then calls BreakOnCRLF, which must come before SetupCharFormats because that method reads
 * _lines and _lineLengths. GetFormatProvider returns a cursor over one line's formats; MoveTo and
 * GetNextFormat move that cursor.
 */
using ZalriLio.SQLPrompt.CommonUI.Utils;
using System.Collections.Generic;
using System.Drawing;

namespace ZalriLio.SQLPrompt.CommonUI.Controls.SQLScript
{
    internal class SQLTextProvider : IFormattedTextProvider
    {
        private string[] _lines;
        /// <summary>
        /// Holds lengths that include each line's CR/LF characters, unlike _lines, so that adding
        /// them up gives absolute offsets matching token StartIndex values.
        /// </summary>
        private int[] _lineLengths;
        /// <summary>
        /// Holds one format array per line; if the lexer returns no tokens, every entry stays null.
        /// </summary>
        private CharacterFormat[][] _characterFormat;
        private Color _backColor;

        public SQLTextProvider(string sql, Color backColor)
        {
            _backColor = backColor;
            ColoringLexer.SyntacticTokens syntacticTokens = ColoringLexer.Lex(sql);
            BreakOnCRLF(sql);
            _characterFormat = new CharacterFormat[_lines.Length][];
            SetupCharFormats(syntacticTokens);
        }

        private void SetupCharFormats(ColoringLexer.SyntacticTokens tokens)
        {
            if (tokens.Count == 0)
            {
                return;
            }

            // Holds the absolute offset of the current line's first character in the whole SQL
            // text.
            int lineStartIndex = 0;
            int tokenIndex = 0;
            // Skips leading tokens with a negative StartIndex, but never past the last token.
            for (; tokenIndex < tokens.Count - 1; ++tokenIndex)
            {
                if (tokens[tokenIndex].StartIndex >= 0)
                {
                    break;
                }
            }

            for (int lineIndex = 0; lineIndex < _lines.Length; ++lineIndex)
            {
                int length = _lineLengths[lineIndex];
                List<CharacterFormat> characterFormats = new List<CharacterFormat>();
                // Each line's first format starts at column 0 and carries the token in effect at
                // the line start, which may have begun on an earlier line.
                characterFormats.Add(GetCharactorFormat(0, tokens[tokenIndex]));

                while (tokenIndex < tokens.Count - 1)
                {
                    // A token that starts at or after the next line's offset belongs to a later
                    // line, so this line is finished.
                    if (tokens[tokenIndex + 1].StartIndex >= lineStartIndex + length)
                    {
                        break;
                    }

                    ++tokenIndex;
                    characterFormats.Add(GetCharactorFormat(tokens[tokenIndex].StartIndex - lineStartIndex, tokens[tokenIndex]));
                }
                _characterFormat[lineIndex] = characterFormats.ToArray();
                lineStartIndex += length;
            }
        }

        private CharacterFormat GetCharactorFormat(int start, ColoringLexer.Token token)
        {
            Color foreColor = FormattingUtils.GetFormattingColor(token.FormattingType);
            return new CharacterFormat(start, foreColor, _backColor);
        }

        private void BreakOnCRLF(string text)
        {
            List<string> lines = new List<string>();
            List<int> lineLengths = new List<int>();
            int startPos = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\r')
                {
                    // For "ab\r\ncd", i is 2 here, so the text length is 2; the LF is consumed and
                    // the recorded length becomes 4.
                    int length = i - startPos;
                    if (i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        ++i;
                    }
                    lines.Add(text.Substring(startPos, length));
                    lineLengths.Add(i - startPos + 1);
                    startPos = i + 1;
                }
                else if (text[i] == '\n')
                {
                    lines.Add(text.Substring(startPos, i - startPos));
                    lineLengths.Add(i - startPos + 1);
                    startPos = i + 1;
                }
                else if (i == text.Length - 1)
                {
                    // last line but it dosn't end with a CR or LF
                    lines.Add(text.Substring(startPos, text.Length - startPos));
                    lineLengths.Add(text.Length - startPos);
                }
            }

            // Text that ends with a line break yields no trailing empty line, and empty text
            // yields zero lines.
            _lines = lines.ToArray();
            _lineLengths = lineLengths.ToArray();
        }


        #region IFormattedTextProvider Members

        public int GetLineCount()
        {
            return _lines.Length;
        }

        public string GetLineText(int lineIndex)
        {
            if (_lines == null || lineIndex < 0 || lineIndex >= _lines.Length)
            {
                return null;
            }

            return _lines[lineIndex];
        }

        public ICharacterFormatProvider GetFormatProvider(int lineIndex)
        {
            // Each call makes a fresh provider, so callers never share cursor position.
            return new CharacterFormatProvider(_characterFormat[lineIndex]);
        }
        #endregion

        private class CharacterFormatProvider : ICharacterFormatProvider
        {
            private CharacterFormat[] _characterFormats;
            private int _formatIndex;

            public CharacterFormat CurrentFormat
            {
                get { return _characterFormats[_formatIndex]; }
            }

            public CharacterFormatProvider(CharacterFormat[] characterFormats)
            {
                _characterFormats = characterFormats;
                // -1 means "before the first format"; CurrentFormat is only valid after
                // GetNextFormat has returned true.
                _formatIndex = -1;
            }

            public void MoveTo(int charIndex)
            {
                _formatIndex = -1;
                // Sets the index two before the first format that starts after charIndex, so the
                // next GetNextFormat lands on the format covering charIndex. With starts {0,5,9},
                // MoveTo(6) stops at i=2, gives index 0, and the next call yields start 5.
                for (int i = 1; i < _characterFormats.Length; ++i)
                {
                    if (_characterFormats[i].Start > charIndex)
                    {
                        _formatIndex = i - 2;
                        return;
                    }
                }
                // No later format exists, so the next GetNextFormat yields the last format.
                _formatIndex = _characterFormats.Length - 2;
            }

            public bool GetNextFormat(int maxChar)
            {
                ++_formatIndex;
                if (_formatIndex >= _characterFormats.Length)
                {
                    return false;
                }
                CharacterFormat charFormat = _characterFormats[_formatIndex];
                // Stops once a format begins beyond maxChar, so callers only collect formats up to
                // that column.
                if (charFormat.Start > maxChar)
                {
                    return false;
                }
                return true;
            }


        }
    }
}
