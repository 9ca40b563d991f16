/*
 * Supplies the line-based parts of a script provider, so subclasses only give line count, line
 * text, range text, change application and line-break search. Caret positions (line, column) and
 * flat character indexes are converted by IndexFromPosition and PositionFromIndex, which add up
 * line lengths, and the int overloads of IScriptProvider<int> go through them. Thread checks and
 * invoke calls pass to the Invoker, and ScriptChanged subscribers live in one delegate field that
 * Dispose clears.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using ZalriLio.Util;

namespace ZalriLio.SqlPrompt.Engine.Script
{
    public abstract class ScriptProviderBase : IScriptProvider, IScriptProvider<int>
    {
        private EventHandler<ScriptChangeEventArgs> scriptChanged;

        public abstract int LineCount { get; }

        public abstract string GetLineText(int lineIndex);

        public abstract string GetText(CaretPosition start, CaretPosition end);

        public abstract void ApplyChange(ICompletionFragment fragment);

        public abstract IEnumerable<int> GetStringLineBreaks(string text);

        public CaretPosition EndPosition
        {
            get
            {
                // An empty script ends at (0,0); otherwise the end is just past the last line's
                // last character, e.g. lines of length 5 and 3 give (1,3).
                int lineCount = LineCount;
                int lastLineIndex = lineCount - 1;
                return (lineCount == 0) ? new CaretPosition(0, 0) : new CaretPosition(lastLineIndex, GetLineLength(lastLineIndex));
            }
        }

        public string GetLineTextToPosition(CaretPosition position)
        {
            string line = GetLineText(position.Line);

            int column = position.Column;

            // A column past the line's end gives an empty string instead of throwing; column 0
            // also gives empty, else the prefix before the column, e.g. "SELECT" at column 3 gives
            // "SEL".
            if (column > line.Length)
                return String.Empty;
            return (column == 0) ? string.Empty : line.Substring(0, column);
        }

        /// <summary>
        /// IndexFromPosition and PositionFromIndex call this once for each line they pass, so an
        /// override that avoids building the line text speeds both.
        /// </summary>
        public virtual int GetLineLength(int lineIndex)
        {
            return GetLineText(lineIndex).Length;
        }

        public virtual TextReader GetReader(CaretPosition start, CaretPosition end)
        {
            return new ScriptProviderTextReader(this, start, end);
        }

        public TextReader GetReader(CaretPosition start)
        {
            return GetReader(start, EndPosition);
        }

        /// <summary>
        /// By default the stable form of a position is its flat index.
        /// </summary>
        public virtual int ReifyPosition(CaretPosition position)
        {
            return IndexFromPosition(position);
        }

        public TextReader GetReader()
        {
            return GetReader(CaretPosition.Beginning);
        }

        /// <summary>
        /// Adds the lengths of the lines before position.Line, stopping at the last line, then adds
        /// the column clamped to that line's length. E.g. lengths 4 and 6, position (1,10): 4 +
        /// min(10,6) = 10. A line past the script adds no column, so it maps to the total length.
        /// </summary>
        public virtual int IndexFromPosition(CaretPosition position)
        {
            if (position.IsEmptyPosition)
                throw new ArgumentOutOfRangeException("position", position, "position parameter must be non-empty");

            int numberOfLines = LineCount;

            int index = 0;
            int lineIndex;
            for (lineIndex = 0; lineIndex < position.Line && lineIndex < numberOfLines; lineIndex++)
            {
                index += GetLineLength(lineIndex);
            }

            if (lineIndex < numberOfLines)
            {
                index += Math.Min(position.Column, GetLineLength(lineIndex));
            }

            return index;
        }

        /// <summary>
        /// Subtracts each line's length until the rest falls inside a line; an index at a line's
        /// exact end moves to column 0 of the next line, and anything past the end clamps to the
        /// last line. E.g. lengths 4 and 6: index 4 gives (1,0), index 20 gives (1,6).
        /// </summary>
        public virtual CaretPosition PositionFromIndex(int index)
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException("index", index, "index parameter must be non-negative");

            int lineCount = LineCount;
            if (lineCount == 0)
                return new CaretPosition(0, 0);
            int lineIndex = 0;
            while (true)
            {
                int lineLength = GetLineLength(lineIndex);
                // An empty script returns (0,0) before the loop, so a last line always exists here.
                bool isLastLine = (lineIndex == lineCount - 1);
                if (isLastLine)
                {
                    // take min to ensure position is not after end
                    int column = Math.Min(index, lineLength);
                    return new CaretPosition(lineIndex, column);
                }
                if (index < lineLength)
                {
                    return new CaretPosition(lineIndex, index);
                }
                else
                {
                    index = index - lineLength;
                    lineIndex++;
                }
            }
        }

        /// <summary>
        /// Yields the index of each break and treats "\r\n" as one break reported at the '\r'. E.g.
        /// with '\r' and '\n' as break chars, "a\r\nb\nc" yields 1 and 4.
        /// </summary>
        protected static IEnumerable<int> GetStringLineBreaks(string text, char[] lineBreakChars)
        {
            if (lineBreakChars == null)
                throw new ArgumentNullException("lineBreakChars");

            if (String.IsNullOrEmpty(text))
                yield break;

            int index = 0;
            while (true)
            {
                int indexOfBreakChar = text.IndexOfAny(lineBreakChars, index);

                if (indexOfBreakChar < 0)
                    yield break;

                yield return indexOfBreakChar;

                if (text.Length > indexOfBreakChar + 1 && text[indexOfBreakChar] == '\r' && text[indexOfBreakChar + 1] == '\n')
                {
                    index = indexOfBreakChar + 2;
                }
                else
                    index = indexOfBreakChar + 1;

                if (index >= text.Length)
                    yield break;
            }
        }


        /// <summary>
        /// The four invoke members below and CheckObjectState all use this; the default is
        /// NullInvoker.Instance, and subclasses can override it.
        /// </summary>
        protected virtual ISynchronizeInvoke Invoker
        {
            get { return NullInvoker.Instance; }
        }

        public virtual IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            return Invoker.BeginInvoke(method, args);
        }

        public virtual object EndInvoke(IAsyncResult result)
        {
            return Invoker.EndInvoke(result);
        }

        public virtual object Invoke(Delegate method, object[] args)
        {
            return Invoker.Invoke(method, args);
        }

        public virtual bool InvokeRequired
        {
            get { return Invoker.InvokeRequired; }
        }

        /// <summary>
        /// Throws when InvokeRequired is true, so callers fail at once on the wrong thread.
        /// </summary>
        protected void CheckObjectState()
        {
            if (InvokeRequired)
                throw new InvalidOperationException("Script was accessed from the wrong thread");
        }

        /// <summary>
        /// Add and remove lock on the instance, so subscriptions made on different threads don't
        /// overwrite each other.
        /// </summary>
        public event EventHandler<ScriptChangeEventArgs> ScriptChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { scriptChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { scriptChanged -= value; }
        }

        protected virtual void OnScriptChanged(ScriptChangeEventArgs e)
        {
            // Copying the field first means a handler removed on another thread after the null
            // check can't cause a call on null.
            EventHandler<ScriptChangeEventArgs> handler = scriptChanged;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// The integer end is the total character count, found from the caret end position.
        /// </summary>
        int IScriptProvider<int>.EndPosition
        {
            get { return IndexFromPosition(EndPosition); }
        }

        /// <summary>
        /// Each index goes through PositionFromIndex, so an index past the end clamps to the script
        /// end and a negative one throws.
        /// </summary>
        public string GetText(int start, int end)
        {
            return GetText(PositionFromIndex(start), PositionFromIndex(end));
        }

        public string GetLineTextToPosition(int position)
        {
            return GetLineTextToPosition(PositionFromIndex(position));
        }

        public TextReader GetReader(int start, int end)
        {
            return GetReader(PositionFromIndex(start), PositionFromIndex(end));
        }

        public TextReader GetReader(int start)
        {
            return GetReader(PositionFromIndex(start));
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only clears the ScriptChanged subscribers; subclasses override this to release their own
        /// state.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                scriptChanged = null;
            }
        }
    }
}
