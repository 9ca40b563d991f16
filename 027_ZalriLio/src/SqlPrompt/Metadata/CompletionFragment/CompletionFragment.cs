using System;

namespace ZalriLio.SqlPrompt.Metadata.CompletionFragment
{
    public class CompletionFragment : ICompletionFragment
    {
        private readonly string m_Fragment;
        private readonly CaretPosition m_StartPosition;
        private readonly CaretPosition m_EndPosition;
        private readonly CaretPosition m_CaretPosition;

        public CompletionFragment(string fragment, CaretPosition startPosition, CaretPosition endPosition, CaretPosition caretPosition)
        {
            if (fragment == null)
            {
                throw new ArgumentNullException("fragment");
            }

            // Empty start or end positions are rejected like nulls, but an empty caret position is
            // allowed and means no caret.
            if (startPosition.IsEmptyPosition)
            {
                throw new ArgumentNullException("startPosition");
            }

            if (endPosition.IsEmptyPosition)
            {
                throw new ArgumentNullException("endPosition");
            }

            // A zero-length range, where start equals end, is allowed and acts as a pure
            // insertion.
            if (endPosition < startPosition)
            {
                throw new ArgumentOutOfRangeException("startPosition,endPosition","End position was before start position");
            }

            m_Fragment = fragment;
            m_StartPosition = startPosition;
            m_EndPosition = endPosition;
            m_CaretPosition = caretPosition;
        }

        public CompletionFragment(string text, CaretPosition start, CaretPosition end) : this(text, start, end, CaretPosition.Empty)
        {}

        public string ScriptFragment
        {
            get { return m_Fragment; }
        }

        public CaretPosition InsertionStartPosition
        {
            get { return m_StartPosition; }
        }

        public CaretPosition InsertionEndPosition
        {
            get { return m_EndPosition; }
        }

        public CaretPosition CaretPosition
        {
            get { return m_CaretPosition; }
        }

        public CaretPosition SelectionStart
        {
            // Plain fragments never carry a selection, so this is always Empty.
            get { return CaretPosition.Empty; }
        }

        public override string ToString()
        {
            return String.Format(
                "'{0}'; insertion start = ({1}); insertion end = ({2}); caret position = ({3})",
                ScriptFragment.Length <= 100 ? ScriptFragment : ScriptFragment.Substring(0, 100) + "...",
                InsertionStartPosition, InsertionEndPosition, CaretPosition);
        }
    }

    /// <summary>
    /// An IndexedCompletionFragment is a specialized ICompletionFragment that
    /// represents fragments that are inserted at the same time a new line is
    /// added. Due to the way that indentation is done in SqlPrompt it is possible 
    /// for the line indexes of the caret and selection start to be after the 
    /// insert positions of the code, as such we need to be able to offset
    /// the position of the caret accordingly - other fragments generally do
    /// not have this problem as it only pertains to snippets.
    /// </summary>
    public class IndexedCompletionFragment
    {
        /// <summary>
        /// The line index the fragment will be inserted up to (exclusive of the position)
        /// </summary>
        public int EndPosition { get; set; }
        /// <summary>
        /// The line index the fragment will be inserted from (inclusive of the position)
        /// </summary>
        public int StartPosition { get; set; }
        /// <summary>
        /// The line index of the caret in the fragment
        /// </summary>
        public int CaretPosition { get; set; }
        /// <summary>
        /// The line index of the selection start in the fragment
        /// </summary>
        public int SelectionStart { get; set; }
        /// <summary>
        /// The fragment - if this is null it will throw an exception
        /// </summary>
        public string Fragment { get; set; }

        /// <summary>
        /// A value of -1 for the caret or selection start means none;
        /// LazyPositionCompletionFragment turns any negative index into CaretPosition.Empty.
        /// </summary>
        public IndexedCompletionFragment(string fragment, int startPosition, int endPosition, int caretPosition = -1, int selectionStart = -1)
        {
            if (fragment == null)
            {
                throw new ArgumentNullException("fragment");
            }
            this.Fragment = fragment;
            EndPosition = endPosition;
            CaretPosition = caretPosition;
            SelectionStart = selectionStart;
            StartPosition = startPosition;
        }

        
        public ICompletionFragment GetCaretPosition(Script.IScriptProvider provider)
        {
            // The indices are captured now but converted only when read, so the provider's text
            // must still match them at that point.
            return new LazyPositionCompletionFragment(provider.PositionFromIndex, Fragment, StartPosition, EndPosition, CaretPosition, SelectionStart);
        }

        /// <summary>
        /// Only the caret and selection start move, and only when the new line comes strictly
        /// before them. For example, with the caret at 10, a new line at 4 and an offset of 2, the
        /// caret becomes 12. Start and end stay as they are.
        /// </summary>
        public virtual void OffsetAtIndex(int newLineIndex, int offsetAmount)
        {
            if (newLineIndex < CaretPosition)
            {
                CaretPosition += offsetAmount;
            }
            if (newLineIndex < SelectionStart)
            {
                SelectionStart += offsetAmount;
            }
        }
    }

    /// <summary>
    /// Positions are worked out on every read through the converter rather than stored, so repeated
    /// reads can give different results if the script changes.
    /// </summary>
    public struct LazyPositionCompletionFragment : ICompletionFragment
    {
        private readonly Func<int, CaretPosition> m_Converter;
        private readonly int m_StartIndex;
        private readonly int m_EndIndex;
        private readonly int m_CaretIndex;
        private readonly int m_SelectionStartIndex;

        public LazyPositionCompletionFragment(Func<int, CaretPosition> converter, string scriptFragment, int startIndex, int endIndex, int caretIndex, int selectionStartIndex = -1)
            : this()
        {
            if (scriptFragment == null)
            {
                throw new ArgumentNullException("scriptFragment");
            }

            m_Converter = converter;
            m_StartIndex = startIndex;
            m_EndIndex = endIndex;
            m_CaretIndex = caretIndex;
            m_SelectionStartIndex = selectionStartIndex;
            ScriptFragment = scriptFragment;
        }

        public string ScriptFragment { get; private set; }

        public CaretPosition InsertionStartPosition
        {
            get { return m_Converter(m_StartIndex); }
        }

        public CaretPosition InsertionEndPosition
        {
            get { return m_Converter(m_EndIndex); }
        }

        public CaretPosition CaretPosition
        {
            // A negative index skips the converter and returns Empty, so -1 never reaches the
            // provider.
            get { return m_CaretIndex < 0 ? CaretPosition.Empty : m_Converter(m_CaretIndex); }
        }

        public CaretPosition SelectionStart
        {
            get { return m_SelectionStartIndex < 0 ? CaretPosition.Empty : m_Converter(m_SelectionStartIndex); }
        }
    }
}
