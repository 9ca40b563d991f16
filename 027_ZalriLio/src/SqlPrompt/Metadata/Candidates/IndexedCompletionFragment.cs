/*
 * Describes a completion edit by character offsets into the script rather than by line and column.
 * IndexedCompletionFragment stores the text with start, end and caret offsets, where a caret of -1
 * means none. GetCaretPosition wraps it in a LazyPositionCompletionFragment that holds a script
 * provider's PositionFromIndex. That wrapper turns offsets into CaretPosition values only when a
 * position property is read, converting again on every read.
 */
using System;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Engine.Script;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public class IndexedCompletionFragment
    {
        private readonly string script;
        private readonly int startPos;
        private readonly int endPos;
        private readonly int caretPos;

        public IndexedCompletionFragment(string fragment, int startPosition, int endPosition, int caretPosition)
        {
            // Only the text is checked; offsets are stored as given, with no range or order test.
            if (fragment == null) throw new ArgumentNullException("fragment");
            script = fragment;
            endPos = endPosition;
            caretPos = caretPosition;
            startPos = startPosition;
        }

        public IndexedCompletionFragment(string fragment, int startPosition, int endPosition)
            : this(fragment, startPosition, endPosition, -1)
        {
        }

        /// <summary>
        /// Keeps all three offsets and replaces only the text, so the new text fills the same
        /// range.
        /// </summary>
        public IndexedCompletionFragment GetFragmentWithText(string newText)
        {
            return new IndexedCompletionFragment(newText, this.StartPosition, this.EndPosition, this.CaretPosition);
        }

        public int EndPosition
        {
            get { return endPos; }
        }

        public int StartPosition
        {
            get { return startPos; }
        }

        public int CaretPosition
        {
            get { return caretPos; }
        }

        public string Fragment
        {
            get { return script; }
        }

        public ICompletionFragment GetCaretPosition(IScriptProviderIndexed provider)
        {
            return new LazyPositionCompletionFragment(provider.PositionFromIndex, Fragment, StartPosition, EndPosition, caretPos);
        }

        public ICompletionFragment GetCaretPosition(IScriptProvider script)
        {
            return new LazyPositionCompletionFragment(script.PositionFromIndex, Fragment, StartPosition, EndPosition, caretPos);
        }
    }

    public struct LazyPositionCompletionFragment : ICompletionFragment
    {
        private readonly ZalriLio.Util.Func<int, CaretPosition> converter;
        private readonly int startPos;
        private readonly int endPos;
        private readonly int caretPos;
        
        /// <summary>
        /// Chaining to this() zeroes every field first, which lets the constructor call the
        /// ScriptFragment auto-property setter inside a struct.
        /// </summary>
        public LazyPositionCompletionFragment(ZalriLio.Util.Func<int, CaretPosition> converter, string scriptFragment, int startIndex, int endIndex, int caretIndex)
            : this()
        {
            if (scriptFragment == null) throw new ArgumentNullException("scriptFragment");
            this.converter = converter;
            this.startPos = startIndex;
            this.endPos = endIndex;
            this.caretPos = caretIndex;
            ScriptFragment = scriptFragment;
        }

        public string ScriptFragment { get;private set; }
        public CaretPosition InsertionStartPosition { get { return converter(startPos); } }
        public CaretPosition InsertionEndPosition { get { return converter(endPos); } }
        public CaretPosition CaretPosition
        {
            get
            {
                // A negative caret offset, such as the -1 default, maps to CaretPosition.Empty
                // without calling the converter.
                if (caretPos >= 0) return converter(caretPos);
                return CaretPosition.Empty;
            }
        }
    }
}
