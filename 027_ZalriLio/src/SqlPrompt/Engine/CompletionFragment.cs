/*
 * Immutable description of an auto-completion edit: the text to insert, the line/column range it
 * replaces and an optional caret position after insertion. The constructor rejects a null text, an
 * empty start or end, and an end that sorts before the start. A built instance therefore always
 * has an ordered, non-empty range.
 */
using System;

namespace ZalriLio.SqlPrompt.Engine
{
    public class CompletionFragment : ICompletionFragment
    {
        private readonly string script;
        private readonly CaretPosition startPos;
        private readonly CaretPosition endPos;
        private readonly CaretPosition caretPos;

        /// <summary>
        /// </summary>
        /// <param name="fragment">Text to auto-complete insertion with. It may, or may not replace part of the script.</param>
        /// <param name="startPosition">Start of character range being replaced with 'Fragment'</param>
        /// <param name="endPosition">End of character range being replaced with 'Fragment'</param>
        public CompletionFragment(string fragment, CaretPosition startPosition, CaretPosition endPosition, CaretPosition caretPosition)
        {
            if (fragment == null)
                throw new ArgumentNullException("fragment");

            // Empty positions are reported with ArgumentNullException, treating the empty sentinel
            // like a missing value.
            if (startPosition.IsEmptyPosition)
                throw new ArgumentNullException("startPosition");

            if (endPosition.IsEmptyPosition)
                throw new ArgumentNullException("endPosition");

            // Equal start and end positions pass this check, giving a zero-length range where the
            // text is inserted without replacing anything.
            if (endPosition < startPosition)
                throw new ArgumentOutOfRangeException("startPosition,endPosition", "End position was before start position");

            script = fragment;
            startPos = startPosition;
            endPos = endPosition;
            // The caret position is not validated and may be empty; the three-argument constructor
            // passes CaretPosition.Empty.
            this.caretPos = caretPosition;
        }
        
        public CompletionFragment(string text, CaretPosition start, CaretPosition end)
            : this(text, start, end, CaretPosition.Empty)
        {
        }

        public string ScriptFragment { get { return script; } }
        public CaretPosition InsertionStartPosition { get { return startPos; } }
        public CaretPosition InsertionEndPosition { get { return endPos; } }
        public CaretPosition CaretPosition { get { return caretPos; } }

        public override string ToString()
        {
            // Fragments over 100 characters are cut for display: a 150-character fragment shows
            // its first 100 characters followed by an ellipsis.
            return String.Format("'{0}'; insertion start = ({1}); insertion end = ({2}); caret position = ({3})",
                                 ScriptFragment.Length <= 100 ? ScriptFragment : ScriptFragment.Substring(0, 100) + "...",
                                 InsertionStartPosition, InsertionEndPosition,  CaretPosition);                                    
        }
    }
}
