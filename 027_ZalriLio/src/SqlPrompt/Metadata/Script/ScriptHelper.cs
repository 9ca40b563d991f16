/*
 * Extension helpers on IScriptProvider: CharRight walks a caret forward using only GetLineText and
 * LineCount, and ReplaceText wraps the replacement text and a start–end range in a
 * CompletionFragment and hands it to the provider's ApplyChange.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;

namespace ZalriLio.SqlPrompt.Metadata.Script
{
    public static class ScriptHelper
    {

        /// <summary>
        /// Gets a caret position by moving forwards through the script the specified number of chars (Skipping surrogate pairs)
        /// </summary>
        /// <param name="script">The script</param>
        /// <param name="caret">the current position</param>
        /// <param name="charsToMove">The number of characters to move right</param>
        /// <returns></returns>
        public static CaretPosition CharRight(this IScriptProvider script, CaretPosition caret, int charsToMove)
        {
            if (script == null)
            {
                throw new ArgumentNullException("script");
            }
            if (caret.IsEmptyPosition)
            {
                throw new ArgumentOutOfRangeException("caret");
            }
            if (charsToMove < 0)
            {
                throw new ArgumentOutOfRangeException("charsToMove");
            }

            var lineText = script.GetLineText(caret.Line);
            while (true)
            {
                // At or past a line's end the caret moves to column 0 of the next line without
                // using up a character, since the line end inside the line text was already
                // stepped over.
                if (caret.Column >= lineText.Length)
                {
                    // On the last line the caret stays put, so asking for more characters than
                    // remain just stops at the end of the text.
                    if (caret.Line >= script.LineCount - 1)
                    {
                        // We've reached the end of the text.
                        break;
                    }

                    caret = new CaretPosition(caret.Line + 1, 0);
                    lineText = script.GetLineText(caret.Line);
                    continue;
                }

                // This is tested after the wrap, so a move that finishes on a line end lands at
                // the start of the next line: with lines "ab\r\n" and "cd", moving 2 from (0,1)
                // goes to (0,2), then (0,4), then (1,0).
                if (charsToMove <= 0)
                {
                    break;
                }

                // A CRLF pair or a UTF-16 surrogate pair counts as one character but advances the
                // column by two.
                if (lineText[caret.Column] == '\r' && caret.Column + 1 < lineText.Length && lineText[caret.Column + 1] == '\n'
                    || Char.IsSurrogatePair(lineText, caret.Column))
                {
                    caret = new CaretPosition(caret.Line, caret.Column + 2);
                }
                else
                {
                    caret = new CaretPosition(caret.Line, caret.Column + 1);
                }

                --charsToMove;
            }

            return caret;
        }

        public static void ReplaceText(this IScriptProvider script, CaretPosition start, CaretPosition end, string text)
        {
            ICompletionFragment fragment = new CompletionFragment.CompletionFragment(text, start, end);
            script.ApplyChange(fragment);
        }
    }

}
